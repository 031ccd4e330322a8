/*
 * Reads the current Android activity from Unity's player class. Each property access reads the
 * Java static field again and returns a new Activity wrapper.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Solitaire.Android
{
    public static class UnityPlayer
    {
        private static readonly AndroidJavaClass _c = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        [NotNull]
        public static Activity CurrentActivity
        {
            get
            {
                return new Activity(_c.GetStatic<AndroidJavaObject>("currentActivity"));
            }
        }


    }
}
