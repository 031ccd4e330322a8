/*
 * Converts a one-based achievement index to a zero-based array position, so 1 gives 0.
 */
namespace Solitaire
{
    public static class AchievementExtensionMethods
    {
        public static int ToIndex(this AchievementIdx thiz)
        {
            return (int)thiz - 1;
        }
    }
}
