/*
 * Captures the screen to a file and reports through a callback when the file appears. Separately,
 * it hides HideWhenScreenShot objects around a caller's work for one frame. The hidden objects are
 * kept in a static list between hiding and showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Solitaire
{
    public static class ScreenShotUtil
    {
        private static List<HideWhenScreenShot> _hiddenObjectForScreenShot = new List<HideWhenScreenShot>();

        public static string GetSavePath(string screenShotName)
        {
            // Matches where Unity writes a screenshot given a bare file name on mobile platforms.
            return Application.persistentDataPath + "/" + screenShotName;
        }

        public static void Capture(string fileName, Action<bool, string> callback)
        {
            var savePath = GetSavePath(fileName);

            // 미리 있는 파일 완전삭제
            FileHelper.SafeDelete(savePath);

            // 스크린 캡처
            Application.CaptureScreenshot(fileName);

            // 저장 완료를 대기한다.
            Runner.Inst.StartCoroutine(WaitUntilSave(savePath, success => callback.CheckAndCall(success, savePath)));
        }

        #region CaptureWithNodeHide

        /// <summary>
        /// Checks for the file at each end of frame for up to 3 seconds of real time. Capture
        /// deletes the old file first; without that, an earlier copy would report success at once.
        /// </summary>
        private static IEnumerator WaitUntilSave(string path, Action<bool> callback)
        {
            // 1초 미만으로 엄격히 하면 일기인 7s 같은 폰에서 저장에 실패함.
            // 3초까지는 보증을 해주어야 함
            var timer = new RealTimer(3.0f);
            while (timer.Update() == false)
            {
                if (File.Exists(path))
                {
                    // Waits one more frame after the file appears before reporting success.
                    yield return null;
                    callback.CheckAndCall(true);
                    yield break;
                }
                yield return CoroutineConst.WaitForEndOfFrame;
            }

            callback.CheckAndCall(false);
        }

        public static void StartRoutine(Action afterHideNodes)
        {
            Runner.Inst.StartCoroutine(Routine(afterHideNodes));
        }

        /// <summary>
        /// afterHideNodes runs synchronously right after hiding, and the nodes are shown again only
        /// at the end of that frame.
        /// </summary>
        private static IEnumerator<object> Routine(Action afterHideNodes)
        {
            HideNodesForScreenshot();

            afterHideNodes();

            // 다시 보여주기
            yield return CoroutineConst.WaitForEndOfFrame;
            ShowNodesForScreenshot();
        }
        
        private static void HideNodesForScreenshot()
        {
            var objs = UnityEngine.Object.FindObjectsOfType<HideWhenScreenShot>();
            foreach (var target in objs)
            {
                target.Hide();
                _hiddenObjectForScreenShot.Add(target);
            }
        }
        
        private static void ShowNodesForScreenshot()
        {
            foreach (var target in _hiddenObjectForScreenShot)
            {
                // Entries destroyed in the meantime compare equal to null under Unity's rules and
                // are skipped.
                if (target != null)
                    target.Show();
            }
            _hiddenObjectForScreenShot.Clear();
        }
        
        #endregion
    }
}
