/*
 * Popup with a message and one OK button. Open creates it under the UI root, sets the message,
 * scales it in on unscaled time and returns it so the fluent setters can be chained. Pressing OK
 * runs the stored callback and then always closes the popup. The back key and the touch blocker
 * close it only while _allowClose is true.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// OKが付いたポップアップ
    /// </summary>
    public class OkPopup : MonoBehaviour
    {
        public Transform Container;
        public UILabel Message;
        public UIWidget TouchBlocker;
        public UILabel OkLabel;
        public UIWidget OkButton;

        System.Action _onClickOkCallback;
        /// <summary>
        /// True by default; SetAllowClose(false) leaves OK as the only way to close.
        /// </summary>
        bool _allowClose = true;

        //--------------------------------
        // ■インスタンス作成
        //--------------------------------

        public static OkPopup Open(string message)
        {
            var popup = R.UI.InstantiateOkPopup();

            var root = UIRoot.cur;
            popup.transform.SetParent(root.transform, false);

            popup.SetMessage(message);
            // SetUpdate(true) lets the appear animation play while timeScale is 0.
            DOTweenCustom.AppearScale(popup.Container, 0.3f).SetUpdate(true);
            return popup;
        }

        void Awake()
        {
            NGUIHelper.SetOnClick(OkButton, OnClickOk);
            // The touch blocker is optional; without one, taps outside the popup do nothing here.
            if (TouchBlocker != null)
            {
                NGUIHelper.SetOnClick(TouchBlocker, OnClickClose);
            }
        }
        void OnEnable()
        {
            // The back-key entry is removed in OnDisable, which also runs when Close destroys the
            // popup.
            BackKeyBinder.Push(this, OnClickClose);
        }
        void OnDisable()
        {
            BackKeyBinder.Erase(this);
        }

        public OkPopup SetAllowClose(bool allowClose)
        {
            _allowClose = allowClose;
            return this;
        }
        public OkPopup SetMessage(string text)
        {
            Message.text = text;
            return this;
        }
        public OkPopup SetOkButton(string text, System.Action callback)
        {
            OkLabel.text = text;
            _onClickOkCallback = callback;
            return this;
        }
        /// <summary>
        /// Leaves the OK label text from the prefab unchanged.
        /// </summary>
        public OkPopup SetOkButton(System.Action callback)
        {
            _onClickOkCallback = callback;
            return this;
        }

        void OnClickOk()
        {
            // The callback runs before Close; the destroy itself happens later in the frame.
            _onClickOkCallback.CheckAndCall();
            Close();
        }
        void OnClickClose()
        {
            if (_allowClose)
            {
                Close();
            }
        }

        void Close()
        {
            Destroy(gameObject);
        }
    }
}
