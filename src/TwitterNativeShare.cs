/*
 * Opens the installed Twitter app's composer with text, an optional URL and an optional image.
 * Returns false when any step throws.
 */
using System;

namespace Solitaire
{
    public static class TwitterNativeShare
    {
        public static bool Share(string text, string url, string imgPath)
        {
            return ShareInternal(text, url, imgPath);
        }

        private static bool ShareInternal(string text, string url, string imgPath)
        {
            try
            {
                var activity = Android.UnityPlayer.CurrentActivity;
                var pm = activity.GetPackageManager();
                // Used only as an installed check: a missing package throws, which lands in the
                // catch and returns false.
                pm.GetPackageInfo("com.twitter.android", 0);
                var intent = new Android.Intent(Android.Intent.ActionSend);
                if (imgPath != null)
                {
                    intent.SetType("image/*");
                }
                else
                {
                    intent.SetType("text/plain");
                }
                intent.SetClassName("com.twitter.android", "com.twitter.android.composer.ComposerActivity");
                var message = text;
                // Example: text "Won!" and url "x.io" give the message "Won! x.io".
                if (url != null)
                {
                    message += " " + url;
                }
                intent.PutExtra(Android.Intent.ExtraText, message);
                if (imgPath != null)
                    intent.PutExtra(Android.Intent.ExtraStream, Android.Uri.Parse(imgPath));

                activity.StartActivity(intent);
                return true;
            }
            catch (Exception)
            {
                // Twitter client is not installed
                return false;
            }
        }
    }
}
