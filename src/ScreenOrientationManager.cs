/*
 * Maps the user's orientation choice onto Unity's Screen.orientation, either for a given value or
 * for the one stored in UserSettings.
 */
using UnityEngine;

namespace Solitaire
{
    public static class ScreenOrientationManager
    {
        /// <summary> Apply orientation setting instantly. </summary>
        public static void Apply(UserOrient orient)
        {
            Screen.orientation = OrientationForUserSetting(orient);
        }
        /// <summary> UserSettings에 등록된 방향 설정을 적용합니다. </summary>
        public static void ApplyUserSettings()
        {
            Apply(UserSettings.Orientation);
        }

        private static ScreenOrientation OrientationForUserSetting(UserOrient orient)
        {
            switch (orient)
            {
                // Landscape is pinned to LandscapeLeft, so the device cannot flip to the other
                // landscape side.
                case UserOrient.Landscape: return ScreenOrientation.LandscapeLeft;
                case UserOrient.Portrait: return ScreenOrientation.Portrait;
                case UserOrient.Auto: return ScreenOrientation.AutoRotation;
                // Any unlisted value is logged as an error and falls back to auto-rotation instead
                // of throwing.
                default:
                    Debug.LogError($"unhandled case: {orient}");
                    return ScreenOrientation.AutoRotation;
            }
        }
    }
}
