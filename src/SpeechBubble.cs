/*
 * Speech bubble that shows a message and then hides itself. SetActiveAndShowMessage activates it,
 * resets alpha to 1, sets the text and starts a 2-second real-time wait before
 * FadeOutAndDeactivate runs a 0.3 s fade and deactivates the object. Tapping the bubble starts the
 * fade at once. _isFading stops fades from overlapping and lets a new message cancel a fade that
 * is running.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Solitaire
{
    public class SpeechBubble : MonoBehaviour
    {
        public UIRect Rect;
        public UILabel Text;

        bool _isFading = false;

        void Awake()
        {
            NGUIHelper.SetOnClick(gameObject, FadeOutAndDeactivate);
        }

        void OnDestroy()
        {
            // フェードアウト中にDestroyされた場合、
            // フラグをリセットしていないとページ遷移のタイミング次第で、
            // 次のLevel（ページ）に初期化されたシーンでもフェードアウト中と判断されてしまう。
            if (_isFading)
            {
                // Kills the fade on Rect so its OnComplete does not run against this destroyed
                // bubble.
                DOTween.Kill(Rect);
            }
        }

        IEnumerator FadeOutAndDeactivateAfterDelay()
        {
            yield return new WaitForSecondsRealtime(2);
            FadeOutAndDeactivate();
        }
        void FadeOutAndDeactivate()
        {
            // A second tap, or the timer firing while a fade is already running, is ignored.
            if (_isFading) return;
            _isFading = true;

            Rect.DOFadeOut(duration: 0.3f)
                .SetEaseLinear()
                .OnComplete(() =>
            {
                _isFading = false;
                gameObject.SetActive(false);
            });
        }
        public void SetActiveAndShowMessage(string text)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            else
            {
                // 上書きする場合は既存のコルーチン停止
                StopAllCoroutines();
            }

            if (_isFading)
            {
                // Killing the fade keeps its OnComplete from deactivating the bubble after the new
                // text is shown.
                DOTween.Kill(Rect);
                _isFading = false;
            }

            Rect.alpha = 1;
            Text.text = text;

            StartCoroutine(FadeOutAndDeactivateAfterDelay());
        }
    }
}
