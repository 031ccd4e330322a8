/*
 * Wraps an Android PackageManager. GetPackageInfo raises an exception when the named package is
 * absent, and callers use this as an installed-app check.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Solitaire.Android
{
    public class PackageManager
    {
        private readonly AndroidJavaObject _o;

        public PackageManager(AndroidJavaObject o)
        {
            _o = o;
        }

        [NotNull]
        public AndroidJavaObject GetPackageInfo(string packageName, int flags)
        {
            return _o.Call<AndroidJavaObject>("getPackageInfo", packageName, flags);
        }
    }
}
