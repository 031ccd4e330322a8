/*
 * One settings button with two jobs. When the player is signed in to the store, it opens other
 * game data. Otherwise it starts a sign-in that the user asked for. The caption and an explanation
 * object follow the sign-in state, which is rechecked on every enable and after a successful
 * sign-in. Messages appear in a speech bubble that fades out after a short pause.
 */
using UnityEngine;
using DG.Tweening;

namespace Solitaire {
    public class SettingsOtherGameDatasButton : MonoBehaviour {
        public UIWidget BG;
        public UILabel Label;

        public GameObject LoginDesc; // 로그인 되어있지 않으면 보여주는 설명
        public UIWidget SpeechBubbleRoot;
        public UILabel SpeechBubbleLabel;

        void Awake() {
            BG.SetOnClick (OnClickButton);
        }

        void OnEnable() {
            RefreshLoginState ();
        }

        void OnDisable() {
            // Killing the fade stops its deactivate callback from running later, and the bubble is
            // then hidden directly.
            SpeechBubbleRoot.DOKill ();
            SpeechBubbleRoot.SetGOActive (false);
        }

        void RefreshLoginState() {
            bool isLogined = StoreId.IsLogined;
            if (isLogined) {
                Label.TryFill (GameText.Get ("settings_btn_otherdata"));
                LoginDesc.SetActive (false);
            } else {
                string str = GameText.Get ("settings_btn_login");
                // 버튼에 보여주는 글자라서 대문자로 만들어줍니다.
                str = TextFormatter.Replace (str).ToUpper ();
                Label.text = str;

                LoginDesc.SetActive (true);
            }
        }

        void ShowSpeechBubbleMessage(string message) {
            SpeechBubbleLabel.text = message;
            SpeechBubbleRoot.SetGOActive (true);
            SpeechBubbleRoot.DOKill ();

            SpeechBubbleRoot.alpha = 1;
            // The bubble stays fully visible for 1.2 seconds, then fades over 0.2 seconds and
            // deactivates. SetUpdate(true) lets this run even when time scale is zero.
            SpeechBubbleRoot.DOFadeOut (0.2f).SetDelay (1.2f).SetUpdate(true).OnCompleteDeactivate(SpeechBubbleRoot.gameObject);
        }

        void OnClickButton() {
            if (StoreId.IsLogined) {
                // Any message from the open check is shown in the speech bubble.
                OtherGameDataHelper.CheckAndOpen (ShowSpeechBubbleMessage);
            } else {
                StoreAuthWithUI.AuthByUserRequest (OnAuthDone);
            }
        }

        /// <summary>
        /// Success updates the caption to the signed-in text, and failure shows a localized message
        /// in the bubble.
        /// </summary>
        void OnAuthDone(bool success) {
            if (success) {
                RefreshLoginState ();
            } else {
                string message = GameText.Get ("settings_login_failed");
                ShowSpeechBubbleMessage (message);
            }
        }
    }
}
