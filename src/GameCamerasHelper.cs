/*
 * Converts touches from GetBeganTouchesInWorld into world points and filters them. One method
 * keeps those inside the board bounds; the other tests whether any touch falls within a square
 * around a transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public static class GameCamerasHelper
    {
        public static IEnumerable<Vector2> GetWorldTouchesInBoard()
        {
            foreach (Vector2 touchInWorld in GameCameras.World.GetBeganTouchesInWorld())
            {
                if (GameBoardBound.CheckInside(touchInWorld))
                {
                    yield return touchInWorld;
                }
            }
        }

        private static bool HasWorldTouchInsideSquare(Vector2 center, float halfWidth, float offsetX, float offsetY)
        {
            IEnumerable<Vector2> beganTouches = GameCameras.World.GetBeganTouchesInWorld();

            // Stops at the first touch inside the square; if none matches, or there are no
            // touches, the result is false.
            foreach (Vector2 beganTouch in beganTouches)
            {
                if (center.InsideSquare(beganTouch, halfWidth, offsetX, offsetY))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasWorldTouchInsideSquare(this Transform center, float halfWidth, float offsetX = 0, float offsetY = 0)
        {
            // Skips enumerating touches entirely when no touch is present. The square is centred
            // on the transform's world position.
            if (!UnityHelper.HasTouch())
            {
                return false;
            }

            return HasWorldTouchInsideSquare(center.position, halfWidth, offsetX, offsetY);
        }
    }
}
