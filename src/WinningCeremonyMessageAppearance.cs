/*
 * Serializable appearance settings for a message: color, start time, and separate tall and wide
 * positions.
 */
using UnityEngine;

namespace Solitaire
{
    [System.Serializable]
    public struct WinningCeremonyMessageAppearance
    {
        public Vector2 PositionTall;
        public Vector2 PositionWide;
        public Color Color;
        public float StartTime;
    }
}
