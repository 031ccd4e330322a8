/*
 * Shares a screenshot with text through the Android share sheet. ShareScreenShotWithText captures
 * the screen, and once ScreenShotUtil's callback fires, ShareImage builds an ACTION_SEND intent
 * and shows it in a chooser titled dialogTitle.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    public static class NativeShare
    {
        // 스크린샷과 메시지를 포함한 공유를 진행함.
        public static void ShareScreenShotWithText(
            string subject, string text, string screenShotName, string dialogTitle)
        {
            // 스크린샷이 저장이 되는 것을 확인 한 이후에 이미지가 첨부된 공유 창이 뜬다.
            ScreenShotUtil.Capture(screenShotName, (success, savePath) => { ShareImage(subject, text, savePath, dialogTitle); });
        }

        public static void ShareImage(string subject, string text, string imagePath, string dialogTitle)
        {
            var intent = new Android.Intent();
            intent.SetAction(Android.Intent.ActionSend)
                .SetType("image/png")
                .PutExtra(Android.Intent.ExtraText, text);

            // The subject and stream extras are added only when non-empty; the text extra is
            // always set.
            if (!string.IsNullOrEmpty(subject))
            {
                intent.PutExtra(Android.Intent.ExtraSubject, subject);
            }

            if (!string.IsNullOrEmpty(imagePath))
            {
                intent.PutExtra(Android.Intent.ExtraStream, Android.Uri.Parse("file://" + imagePath));
            }

            var currentActivity = Android.UnityPlayer.CurrentActivity;

            var chooser = Android.Intent.CreateChooser(intent, dialogTitle); 
            currentActivity.StartActivity(chooser);
        }
    }
}
