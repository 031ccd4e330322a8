/*
 * Builds an android.content.Intent through JNI with chainable setters. Each setter calls the Java
 * method and returns this wrapper, so a chain like SetAction(...).SetType(...) changes one Java
 * object in place. Action and extra-key names are read from the Java class's static fields when
 * the type is first used. CreateChooser turns a built intent into a raw chooser intent for
 * Activity.StartActivity.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Solitaire.Android
{
    public class Intent
    {
        private static readonly AndroidJavaClass _c = new AndroidJavaClass("android.content.Intent");

        [NotNull] public static readonly string ActionSend = _c.GetStatic<string>("ACTION_SEND");
        [NotNull] public static readonly string ExtraSubject = _c.GetStatic<string>("EXTRA_SUBJECT");
        [NotNull] public static readonly string ExtraText = _c.GetStatic<string>("EXTRA_TEXT");
        [NotNull] public static readonly string ExtraStream = _c.GetStatic<string>("EXTRA_STREAM");

        public readonly AndroidJavaObject o;

        public Intent()
        {
            o = new AndroidJavaObject("android.content.Intent");
        }

        /// <summary>
        /// Same as the empty constructor followed by SetAction.
        /// </summary>
        public Intent(string action)
        {
            o = new AndroidJavaObject("android.content.Intent");
            SetAction(action);
        }

        [NotNull]
        public static AndroidJavaObject CreateChooser(Intent intent, string title)
        {
            return _c.CallStatic<AndroidJavaObject>("createChooser", intent.o, title);
        }

        [NotNull]
        public Intent SetAction(string action)
        {
            // The Java setter returns the intent itself, and that result is discarded because the
            // wrapper already holds the object.
            o.Call<AndroidJavaObject>("setAction", action);
            return this;
        }

        [NotNull]
        public Intent SetType(string type)
        {
            o.Call<AndroidJavaObject>("setType", type);
            return this;
        }

        [NotNull]
        public Intent SetClassName(string packageName, string className)
        {
            o.Call<AndroidJavaObject>("setClassName", packageName, className);
            return this;
        }

        [NotNull]
        public Intent PutExtra(string name, AndroidJavaObject value)
        {
            o.Call<AndroidJavaObject>("putExtra", name, value);
            return this;
        }

        [NotNull]
        public Intent PutExtra(string name, string value)
        {
            o.Call<AndroidJavaObject>("putExtra", name, value);
            return this;
        }
    }
}
