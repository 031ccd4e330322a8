/*
 * Gives positions for visual effects: a fixed top height at 15% of the board's Top, and random
 * points on the bottom edge. On tall screens those points range across the board inset by 0.5; on
 * wide screens they range across the tableau span widened by 0.5 on each side.
 */
using UnityEngine;

namespace Solitaire
{
    public static class GameBoardLayoutUtil
    {
        public static float EffectTopY => GameBoardBound.Top * .15f;

        public static Vector2 RandomEffectBottom()
        {
            float xPos = 0;
            if (ScreenAspectHandler.IsTall())
            {
                xPos = Random.Range(GameBoardBound.Left + .5f, GameBoardBound.Right - .5f);
            }
            else
            {
                xPos = Random.Range(GameBoardLayout.TableauFirstX - .5f, GameBoardLayout.TableauLastX + .5f);
            }
            return new Vector2(xPos, GameBoardBound.Bottom);
        }
    }
}
