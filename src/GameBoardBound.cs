/*
 * Computes the world-space rectangle left for the board once the HUD bars are removed from the
 * camera's orthographic extents. It caches the edges, centre, size and corners for layout and
 * touch checks.
 */
using UnityEngine;

namespace Solitaire
{
    public static class GameBoardBound
    {
        public static float Left { get; private set; }
        public static float Right { get; private set; }
        public static float Top { get; private set; }
        public static float Bottom { get; private set; }
        public static float CenterX { get; private set; }
        public static float CenterY { get; private set; }
        public static Vector2 Center { get; private set; }
        public static float Width { get; private set; }
        public static float Height { get; private set; }
        public static Vector2 BL { get; private set; }
        public static Vector2 BR { get; private set; }
        public static Vector2 TL { get; private set; }
        public static Vector2 TR { get; private set; }

        /// <summary>
        /// HUDLayout must be recalculated first, because its bar sizes are read here. The camera's
        /// size and OrthoWidth act as half extents around the origin, so the rectangle starts
        /// symmetric about zero.
        /// </summary>
        public static void ReCalculate(Camera cam, ScreenAspect aspect, bool isRightHand)
        {
            float height = cam.orthographicSize;
            float width = UnityExtensionMethods.OrthoWidth(cam);

            float sideBarWidth = HUDLayout.SideBarWorldWidth;
            float topBarHeight = HUDLayout.TopBarWorldHeight;
            float bottomBarHeight = HUDLayout.BottomBarWorldHeight;

            Left = -width;
            Right = width;
            Top = height;
            Bottom = -height;

            // Wide screens lose the side bar on the hand's side: right-handed play trims Right,
            // left-handed play trims Left.
            if (ScreenAspectHelper.IsWide(aspect))
            {
                if (isRightHand)
                {
                    Right -= sideBarWidth;
                }
                else
                {
                    Left += sideBarWidth;
                }
            }

            // Tall screens trim the top and bottom bars. For example, size 5, top bar 1 and bottom
            // bar 0.8 give Top 4, Bottom -4.2, CenterY -0.1 and Height 8.2.
            if (ScreenAspectHelper.IsTall(aspect))
            {
                Top -= topBarHeight;
                Bottom += bottomBarHeight;
            }

            CenterX = (Left + Right) / 2f;
            CenterY = (Top + Bottom) / 2f;
            Center = new Vector2(CenterX, CenterY);

            Width = Right - Left;
            Height = Top - Bottom;

            BL = new Vector2(Left, Bottom);
            BR = new Vector2(Right, Bottom);
            TL = new Vector2(Left, Top);
            TR = new Vector2(Right, Top);
        }

        /// <summary>
        /// Points exactly on an edge count as inside.
        /// </summary>
        public static bool CheckInside(Vector2 p)
        {
            if (p.x < Left || p.x > Right)
            {
                return false;
            }

            if (p.y < Bottom || p.y > Top)
            {
                return false;
            }

            return true;
        }
    }
}
