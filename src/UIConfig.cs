/*
 * Constant depth values, grouped into collection, global and in-game sets. Only the constants are
 * defined here; how they are applied lives elsewhere.
 */
using UnityEngine;

namespace Solitaire
{
    public static class UIConfig
    {
        #region Depth
        public static class CollectionDepth
        {
            public const int StorePopup = 500;
        }

        public static class GlobalDepth
        {
            public const int DebugMessages = 1000;
        }

        public static class InGameDepth
        {
            public const int Result = 35;
            public const int FXWinning = 300;
            /// <summary>
            /// This shares the value 300 with FXWinning, so these two constants do not order those
            /// elements against each other.
            /// </summary>
            public const int AchievementNotification = 300;
            public const int Setting = 200;
            /// <summary>
            /// This uses the same value, 1000, as GlobalDepth.DebugMessages.
            /// </summary>
            public const int ConflictPopup = 1000;
        }
        #endregion
    }
}
