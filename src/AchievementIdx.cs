/*
 * Numbers achievements as ints; only Unlock_CompleteAll, value 1, is named.
 */
namespace Solitaire
{
    public enum AchievementIdx : int
    {
        Unlock_CompleteAll = 1,
    }
}
