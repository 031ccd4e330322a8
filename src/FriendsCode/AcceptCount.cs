/*
 * Five levels, Level1 to Level5, each equal to its own number.
 */
namespace Solitaire.FriendsCode
{
    public enum AcceptCount : int
    {
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
    }
}
