/*
 * Wraps an Android Activity Java object so C# code can fetch its PackageManager and launch
 * intents. The wrapped object is fixed at construction.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Solitaire.Android
{ 
    public class Activity
    {
        private readonly AndroidJavaObject _o;

        public Activity(AndroidJavaObject o)
        {
            _o = o;
        }

        [NotNull]
        public PackageManager GetPackageManager()
        {
            return new PackageManager(_o.Call<AndroidJavaObject>("getPackageManager"));
        }

        public void StartActivity(Intent intent)
        {
            _o.Call("startActivity", intent.o);
        }

        /// <summary>
        /// Takes a raw Java intent, such as the chooser that Intent.CreateChooser returns.
        /// </summary>
        public void StartActivity(AndroidJavaObject intent)
        {
            _o.Call("startActivity", intent);
        }
    }
}
