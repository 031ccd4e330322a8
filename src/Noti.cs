/*
 * Shows one notification bar under the UI root. NoInternet and Warning each destroy any existing
 * bar, create a new one and set its icon and text. On enable the container opens vertically over
 * 0.2 s, and CoroutineBlink then runs a fixed sequence before calling PlayExitAndDestroy, which
 * fades the panel and destroys it. Timeline: at 0.2 s the label, icon and a sound appear; at 0.4 s
 * the icon hides; at 0.6 s it reappears with a sound; at 1.4 s the exit fade starts; and about 1.6
 * s after enable the bar is destroyed. All waits and tweens use real time, so the bar runs its
 * course while the game is paused.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// アイコンとテキストがあるバー。
    /// 
    /// ・子供に UIPanel が入っていること。
    /// ・子から UIPanel が取れる前提。
    /// ・時間経過で閉じるときにDestroyをする。
    /// ・閉じる時にFadeをする。
    /// </summary>
    public class Noti : MonoBehaviour
    {
        public Transform Container;
        public UI2DSprite BG;
        public UI2DSprite Icon;
        public UILabel Label;

        static Noti _inst;
        private FpsSmooth _fpsSmooth;

        //--------------------------------
        // ■公開static関数
        //--------------------------------

        /// <summary>回線切断(No Internet)表示のインスタンスを作る</summary>
        public static void NoInternet()
        {
            if (_inst != null)
            {
                // The old bar is destroyed outright with no exit fade, and _inst is then
                // overwritten.
                Object.Destroy(_inst.gameObject);
            }

            _inst = R.UI.InstantiateNoti();

            var root = UIRoot.cur;
            _inst.transform.SetParent(root.transform, false);

            // Only the no-internet icon is moved down 5 units; Warning keeps the prefab position.
            _inst.Icon.transform.MoveLocalPosY(-5);
            _inst.Icon.sprite2D = R.Noti.LoadNoInternet();
            _inst.Icon.MakePixelPerfect();
            _inst.Label.text = GameText.Get("common_no_internet_connection");
        }
        /// <summary>警告表示のインスタンスを作る</summary>
        public static void Warning(string msg)
        {
            if (_inst != null)
            {
                Object.Destroy(_inst.gameObject);
            }

            _inst = R.UI.InstantiateNoti();

            var root = UIRoot.cur;
            _inst.transform.SetParent(root.transform, false);

            _inst.Icon.sprite2D = R.Noti.LoadWarning();
            _inst.Icon.MakePixelPerfect();
            _inst.Label.text = msg;
        }

        //--------------------------------
        // ■Unityイベント
        //--------------------------------

        void OnEnable()
        {
            _fpsSmooth.On();

            const float FadeTime = 0.2f;

            // アニメ再生中にポップアップが閉じないように timeScale を使わない
            Container.SetLocalScaleY(0);
            // Starts from y scale 0, so the bar grows open from a flat line.
            Container.DOScaleY(1, FadeTime).SetUpdate(isIndependentUpdate: true);

            // アイコンとラベルのアニメ
            StartCoroutine(CoroutineBlink(PlayExitAndDestroy));
        }
        void OnDisable()
        {
            _fpsSmooth.Off();
        }

        IEnumerator CoroutineBlink(System.Action callback)
        {
            var goIcon = Icon.gameObject;
            {
                var goLabel = Label.gameObject;
                // Both are hidden at first so they can appear after the container has opened.
                goLabel.SetActive(false);
                goIcon.SetActive(false);

                // ちょっと間を空ける
                yield return new WaitForSecondsRealtime(0.2f);
                goLabel.SetActive(true);
            }
            goIcon.SetActive(true);
            R.Sound.PlayButtonSpecial();

            yield return new WaitForSecondsRealtime(0.2f);
            goIcon.SetActive(false);

            yield return new WaitForSecondsRealtime(0.2f);
            R.Sound.PlayButtonSpecial();
            goIcon.SetActive(true);

            yield return new WaitForSecondsRealtime(0.8f);
            // Reached 1.4 s after the coroutine starts.
            callback.CheckAndCall();
        }
        /// <summary>フェードアウトしてからDestroyする</summary>
        void PlayExitAndDestroy()
        {
            var panel = this.FindPanel();
            panel
                .DOFadeOut(duration: 0.2f)
                .SetUpdate(isIndependentUpdate: true)
                .OnComplete(DestroySelf);
        }
        /// <summary>DestroyしてUIを閉じる</summary>
        void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
