/*
 * Popup with a message and Yes/No buttons. Open creates it under the UI root, scales it in on
 * unscaled time and returns it for chained setters. Yes runs the stored callback and then closes.
 * No, the optional close button and the optional touch blocker all just close. The back key closes
 * it only if BackKeyToClose is true when OnEnable runs; OnDisable uses TryErase because no entry
 * may have been pushed.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// YES NOが付いたポップアップ
    /// </summary>
    public class YesNoPopup : MonoBehaviour
    {
        public Transform Container;
        public UILabel Message;
        public UIWidget TouchBlocker;
        public UILabel YesLabel;
        public UIWidget YesButton;
        public UILabel NoLabel;
        public UIWidget NoButton;
        public UIWidget CloseButton;

        System.Action _onClickYesCallback;
        /// <summary>
        /// Read only in OnEnable; if the instance is active when created, OnEnable has already run
        /// before Open returns, so changing this afterwards applies only from the next enable.
        /// </summary>
        public bool BackKeyToClose = true;

        //--------------------------------
        // ■インスタンス作成
        //--------------------------------

        public static YesNoPopup Open()
        {
            var popup = R.UI.InstantiateYesNoPopup();

            var root = UIRoot.cur;
            popup.transform.SetParent(root.transform, false);
            DOTweenCustom.AppearScale(popup.Container, 0.3f).SetUpdate(true);
            return popup;
        }

        void Awake()
        {
            NGUIHelper.SetOnClick(YesButton, OnClickYes);
            NGUIHelper.SetOnClick(NoButton, OnClickNo);
            // Unity's bool check on objects skips the close button or touch blocker when it is not
            // assigned.
            if (CloseButton)
            {
                NGUIHelper.SetOnClick(CloseButton, OnClickClose);
            }
            if (TouchBlocker)
            {
                NGUIHelper.SetOnClick(TouchBlocker, OnClickClose);
            }
        }
        void OnEnable()
        {
            if (BackKeyToClose)
            {
                // The back key calls Close directly, so it never runs the Yes callback.
                BackKeyBinder.Push(this, Close);
            }
        }
        void OnDisable()
        {
            // TryErase is needed because OnEnable pushes nothing when BackKeyToClose is false.
            BackKeyBinder.TryErase(this);
        }

        public YesNoPopup SetMessage(string text)
        {
            Message.text = text;
            return this;
        }
        public YesNoPopup SetYesButton(string text, System.Action callback)
        {
            YesLabel.text = text;
            _onClickYesCallback = callback;
            return this;
        }
        public YesNoPopup SetYesButton(System.Action callback)
        {
            _onClickYesCallback = callback;
            return this;
        }
        public YesNoPopup SetNoButton(string text)
        {
            NoLabel.text = text;
            return this;
        }

        // 翻訳が困難な言語での対応
        public YesNoPopup SetYesNoTextAsDefault()
        {
            // Replaces both labels with the shared yes/no texts from GameText.
            YesLabel.text = GameText.Get("ingame_popup_yes");
            NoLabel.text = GameText.Get("ingame_popup_no");

            return this;
        }

        void OnClickYes()
        {
            // The callback runs first, then the popup is destroyed.
            _onClickYesCallback.CheckAndCall();
            Close();
        }
        void OnClickNo()
        {
            Close();
        }
        void OnClickClose()
        {
            Close();
        }

        void Close()
        {
            Destroy(gameObject);
        }
    }
}
