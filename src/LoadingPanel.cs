/*
 * Keeps at most one loading panel open through the static _inst: opening a panel replaces any
 * existing one, and Close destroys it. A shared RealTimer gives an optional timeout, where -1
 * means none, and the static Update has to be called from outside to advance it. While the panel
 * is enabled it swallows the back key, fades in after 0.1 s and spins the indicator, all on
 * unscaled time. OnDisable kills those tweens, and OnDestroy clears the static state if the
 * destroyed object is the current panel.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// インジゲータ付きのパネル。
    /// 
    /// ・子供に UIPanel が入っていること。
    /// ・子から UIPanel が取れる前提。
    /// ・閉じるときにDestroyをする。
    /// </summary>
    public class LoadingPanel : MonoBehaviour
    {
        public Transform Indicator;

        static LoadingPanel _inst;
        /// <summary>
        /// Shared by every panel; it is reset on open and stopped on close.
        /// </summary>
        static RealTimer _timeoutTimer = new RealTimer(-1);

        //--------------------------------
        // ■公開static関数
        //--------------------------------

        /// <summary>インスタンスを作る。タイムアウトしない</summary>
        public static void Open()
        {
            OpenWithTimeout(-1);
        }
        /// <summary>インスタンスを作る。timeoutに-1を設定するとタイムアウトしない</summary>
        public static void OpenWithTimeout(int timeout = 10)
        {
            if (_inst != null)
            {
                // An existing panel is closed first, so its timer state never carries over to the
                // new panel.
                Close();
            }

            _inst = R.UI.InstantiateLoadingPanel();
            var root = UIRoot.cur;
            _inst.transform.SetParent(root.transform, false);

            _timeoutTimer.Reset(timeout);
        }
        /// <summary>開かれているインスタンスを閉じる</summary>
        public static void Close()
        {
            if (_inst == null) return;

            Object.Destroy(_inst.gameObject);
            // Destroy is deferred, but _inst is cleared at once, so when OnDestroy later runs it
            // sees _inst != this and skips the cleanup.
            _inst = null;

            _timeoutTimer.Stop();
        }

        public static void Update()
        {
            // Must be run each frame by its caller; when the timer reports expiry, the current
            // panel is closed.
            if (_timeoutTimer.Update())
            {
                Close();
            }
        }

        //--------------------------------
        // ■Unityイベント
        //--------------------------------

        void OnEnable()
        {
            // バックボタンが押されてもなにもしない
            BackKeyBinder.PushDoNothing(this);

            float delay = 0.1f;

            this
                .FindPanel()
                .DOFadeIn(duration: 0.2f)
                .SetUpdate(isIndependentUpdate: true)
                .SetDelay(delay);

            Indicator.transform
                .DOLocalRotateForever(period: 0.6f)
                .SetUpdate(isIndependentUpdate: true);
        }

        void OnDisable()
        {
            // バックボタンが押された時の処理をやめる
            BackKeyBinder.Erase(this);

            this.FindPanel().DOKill();
            Indicator.transform.DOKill();
        }
        void OnDestroy()
        {
            // Covers a panel destroyed without Close, so the static reference and the timer do not
            // outlive it.
            if (_inst == this)
            {
                _inst = null;
                _timeoutTimer.Stop();
            }
        }
    }
}
