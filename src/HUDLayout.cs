/*
 * Measures the HUD's side, top and bottom bars in world units so the board bounds can exclude
 * them. Each size comes from the widget's corners in UI space and is projected through both
 * cameras, so it must be remeasured whenever either camera's size changes.
 */
using UnityEngine;

namespace Solitaire
{
    public static class HUDLayout
    {
        public static float SideBarWorldWidth { get; private set; }
        public static float TopBarWorldHeight { get; private set; }
        public static float BottomBarWorldHeight { get; private set; }

        private static float GetWorldWidth(UIRect rect, Camera camUI, Camera camWorld)
        {
            float width_global_coord = rect.GetWorldWidthByCorner();
            // Abs keeps the width positive even when the projection flips its sign.
            return Mathf.Abs(UnityExtensionMethods.ProjectX(camUI, camWorld, width_global_coord));
        }

        private static float GetWorldHeight(UIRect rect, Camera camUI, Camera camWorld)
        {
            float height_global_coord = rect.GetWorldHeightByCorner();

            return Mathf.Abs(UnityExtensionMethods.ProjectY(camUI, camWorld, height_global_coord));
        }

        public static void ReCalculate(HUDPanel hud, Camera camUI, Camera camWorld)
        {
            SideBarWorldWidth = JustCalculateSideBarWorldWidth(hud, camUI, camWorld);
            TopBarWorldHeight = GetWorldHeight(hud.TopBarAsWidget, camUI, camWorld);
            BottomBarWorldHeight = GetWorldHeight(hud.BottomMenuBarAsWidget, camUI, camWorld);
        }

        /// <summary>
        /// Returns the width without storing it, so LayoutManager can remeasure the side bar while
        /// it iterates the camera size.
        /// </summary>
        public static float JustCalculateSideBarWorldWidth(HUDPanel hud, Camera camUI, Camera camWorld)
        {
            return GetWorldWidth(hud.SideMenuBarAsWidget, camUI, camWorld);
        }
    }
}
