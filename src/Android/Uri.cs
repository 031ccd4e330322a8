/*
 * Turns a string into an android.net.Uri Java object through the static parse method, so it can be
 * used as an intent extra.
 */
using UnityEngine;
using JetBrains.Annotations;

namespace Solitaire.Android
{
    public class Uri
    {
        private static readonly AndroidJavaClass _c = new AndroidJavaClass("android.net.Uri");

        [NotNull]
        public static AndroidJavaObject Parse(string uriString)
        {
            return _c.CallStatic<AndroidJavaObject>("parse", uriString);
        }
    }
}
