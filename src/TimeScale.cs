/*
 * Sets Unity's global time scale, which slows or pauses every scaled-time timer and animation.
 */
using UnityEngine;

namespace Solitaire
{
    public static class TimeScale
    {
        public static void Setup()
        {
        }

        public static float Value
        {
            set { Time.timeScale = value; }
        }
    }
}
