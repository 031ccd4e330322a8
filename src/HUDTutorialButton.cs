/*
 * Shows a pulsing tutorial button with a swaying speech balloon. Clicking either one opens the
 * tutorial popup and hides the balloon at once. Otherwise the balloon fades out by itself after
 * 30s, and a win shrinks the button away and fades the balloon. Flags make each hide happen once.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public class HUDTutorialButton : MonoBehaviour
    {
        private const float _hideDelay = 30;
        public UIWidget Button;
        public UIWidget SpeechBalloon;
        private bool _buttonHidden;
        private bool _speechBalloonHidden;

        void Start()
        {
            Transform btnT = Button.transform;
            DOTweenCustom.AppearScale(btnT, 0.5f);
            btnT.DOScale(1.04f, 2f).SetEaseInOutFlashForever().SetDelay(0.5f);

            SpeechBalloon.DOFadeIn(0.2f).SetDelay(0.3f);
            SpeechBalloon.transform.DOLocalMoveX(-5f, 1.5f).SetRelative().SetEaseInOutFlashForever();

            Button.SetOnClick(OnClickButton);
            SpeechBalloon.SetOnClick(OnClickButton);

            Invoke("HideSpeechBalloonWithAnim", _hideDelay);
        }

        void Awake()
        {
            GameBroadcast.OnJustWin += HideWithAnim;
        }

        void OnDestroy()
        {
            GameBroadcast.OnJustWin -= HideWithAnim;
        }

        private void OnClickButton()
        {
            if (_buttonHidden)
            {
                return;
            }
            // Cancels the pending 30s auto-hide so it does not run later.
            CancelInvoke();
            TutorialPopup.Open();
            HideSpeechBalloon();
        }

        private void HideSpeechBalloon()
        {
            if (_speechBalloonHidden)
            {
                return;
            }
            _speechBalloonHidden = true;
            SpeechBalloon.DOKill();
            SpeechBalloon.transform.DOKill();
            SpeechBalloon.SetGOActive(false);
        }

        private void HideSpeechBalloonWithAnim()
        {
            if (_speechBalloonHidden)
            {
                return;
            }
            SpeechBalloon.DOKill();
            SpeechBalloon.DOFadeOut(0.2f).OnComplete(HideSpeechBalloon);
        }

        private void HideWithAnim()
        {
            if (_buttonHidden)
            {
                return;
            }

            // Set first so clicks during the shrink are ignored.
            _buttonHidden = true;
            Button.transform.DOScale0(0.5f).SetEase(Ease.InBack).OnCompleteDeactivate(Button.gameObject);
            HideSpeechBalloonWithAnim();
        }
    }
}
