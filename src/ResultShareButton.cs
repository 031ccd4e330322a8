/*
 * Drives the single share button on the result screen. It sets the icon and caption for the
 * ceremony being shared, shows the button by fading the container in and popping the button, and
 * hides it by shrinking the button before deactivating the container. Clicks go to the OnClick
 * delegate that the owner assigns. A glow pulses only while the share reward is unclaimed, and the
 * attached bonus label refreshes after the button's pop-in.
 */
using UnityEngine;
using DG.Tweening;

namespace Solitaire {
    public class ResultShareButton : MonoBehaviour {
        public UIWidget Container;
        public UIWidget Button;
        public UI2DSprite Icon;
        public Sprite IconDefault;
        public Sprite IconFlower;
        public UILabel Label;
        public UIWidget Glow;
        public ResultShareBonus Bonus;

        public System.Action OnClick;

        void Awake() {
            NGUIHelper.AddOnClick (Container, () => {
                OnClick.CheckAndCall();
            });
        }

        public void SetCeremonyToShare(CeremonyKey ceremonyKey) {
            if (CeremonyShareHelper.IsFlowerWithText (ceremonyKey)) {
                Icon.sprite2D = IconFlower;
                Label.TryFill (GameText.Get ("result_btn_share_flower"));
            } else {
                Icon.sprite2D = IconDefault;
                Label.TryFill (GameText.Get ("result_btn_share"));
            }
        }

        public void PlayShow(float delay) {
            Container.SetGOActive (true);
            Container.DOKill ();
            Container.DOFadeIn (0.2f);

            Transform t = Button.transform;
            t.DOKill ();
            t.SetLocalScale0 ();
            t.DOScale1 (0.5f).SetEase (Ease.OutBack).SetDelay (delay).OnComplete (() => DOTweenCustom.ClickMe(t));

            // The extra 0.5 seconds matches the button's scale-in time, so the bonus appears just
            // after the button finishes popping.
            Bonus.RefreshWithTween(delay + 0.5f);

            Glow.DOKill ();
            // The glow is active only while the reward is unclaimed. Alpha is reset to 1 before it
            // yoyos to 0.8, so every show starts from the same value.
            Glow.SetGOActive (!CeremonyShare.HasRewarded);

            if (Glow.IsGOActiveSelf ()) {
                Glow.alpha = 1;
                Glow.DOAlpha (0.8f, 0.3f).SetYoyoForever ();
            }
        }

        public void PlayHide() {
            Container.DOKill ();
            Container.DOFadeOut (0.2f);

            Transform t = Button.transform;
            t.DOKill ();
            // The container is deactivated only when the scale-out completes, so the button stays
            // visible while it shrinks.
            t.DOScale0 (0.2f).SetEase (Ease.InBack).OnCompleteDeactivate (Container.gameObject);

            Bonus.Hide ();
        }

        public void RefreshBonus() {
            Bonus.RefreshWithTween (0f);
        }
    }
}
