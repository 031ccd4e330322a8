/*
 * Defines the serializable tuning data for the penguin deck: random timing ranges and per-effect
 * settings that GameModPenguin loads in DoInstall and hands to each effect.
 */
using System;

namespace Solitaire
{
    [Serializable]
    public struct FloatRange
    {
        public float From;
        public float To;

        /// <summary>
        /// Samples a value from the interval between From and To.
        /// </summary>
        public float Uniform()
        {
            return Sample.IntervalFrom(From, To);
        }
    }

    [Serializable]
    public class GameModPenguinBalance
    {
        [Serializable]
        public struct FootPrintsBalance
        {
            public FloatRange Period;

            public FXDeckPenguinFootPrints.Def[] Defs;
        }

        public FXDeckPenguinHighSpawner.Def PenguinHigh;
        public FXDeckPenguinLostSpawner.Def PenguinLost;
        public FXDeckPenguinShySpawner.Def PenguinShy;

        public FootPrintsBalance FootPrints;
    }
}
