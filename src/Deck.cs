/*
 * Holds integer color slot numbers, 1 and 3, for the open-chest background and circle.
 */
namespace Solitaire
{
    public static class Deck
    {
        public static class ColorSlot
        {
            public const int OpenChest_Bg = 1;
            public const int OpenChest_Circle = 3;
        }
    }
}
