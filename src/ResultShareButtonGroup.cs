/*
 * Switches the result screen between two states: a single share button, and a row of platform
 * buttons backed by a full-screen touch blocker. Clicking share enters the platform state. Tapping
 * the blocker or pressing back returns to the share state. A platform click first checks
 * connectivity, then shares the ceremony and record stored by PrepareIntro, so PrepareIntro must
 * run before any share. If the share grants a reward, both bonus displays refresh and a coin
 * effect starts from the chosen platform's button.
 */
using UnityEngine;

namespace Solitaire {
    public class ResultShareButtonGroup : MonoBehaviour {
        public UIWidget TouchBlocker;
        public ResultShareButton ShareButton;
        public ResultSharePlatformButtons PlatformButtons;

        CeremonyKey _ceremonyToShare;
        GameRecordResult _recordResult;
        /// <summary>
        /// This is true while the platform buttons are shown. Both transfer methods return early
        /// when already in the target state, so repeated clicks neither replay animations nor push
        /// duplicate back-key handlers.
        /// </summary>
        bool _isPlatformSelectState;

        void Awake() {
            NGUIHelper.AddOnClick (TouchBlocker, TransferToShareState);
            ShareButton.OnClick = OnClickShare;
            PlatformButtons.OnClick = OnClickShareOnPlatform;
        }

        public void OnDisable() {
            BackKeyBinder.TryErase (this);
        }

        public void PrepareIntro(GameResult result) {
            _ceremonyToShare = result.CeremonyToShow;
            _recordResult = result.Record;
            ShareButton.SetCeremonyToShare (_ceremonyToShare);
        }

        public void PlayIntro() {
            ShareButton.PlayShow (1f);
        }

        void TransferToShareState() {
            if (!_isPlatformSelectState) {
                return;
            }

            _isPlatformSelectState = false;
            ShareButton.PlayShow (0f);
            PlatformButtons.PlayHide ();
            TouchBlocker.SetGOActive (false);

            BackKeyBinder.TryErase (this);
        }

        void TransferToPlatformSelectState() {
            if (_isPlatformSelectState) {
                return;
            }

            _isPlatformSelectState = true;
            ShareButton.PlayHide ();
            PlatformButtons.PlayShow ();
            TouchBlocker.SetGOActive (true);

            // The handler erases itself before switching back. TransferToShareState erases it as
            // well, and OnDisable clears it if the object goes away while this state is open.
            BackKeyBinder.Push (this, () => {
                BackKeyBinder.TryErase (this);
                TransferToShareState ();
            });
        }

        void OnClickShare() {
            TransferToPlatformSelectState ();
        }

        void OnClickShareOnPlatform(SharePlatform platform) {
            if (!NetworkHelper.CheckReachableAndOpenNoInternet ()) {
                return;
            }

            if (platform == SharePlatform.Others) {
                // Only the generic option waits for a screenshot routine before sharing; the named
                // platforms share at once.
                ScreenShotUtil.StartRoutine (() => ShareOnPlatform (platform));
            } else {
                ShareOnPlatform (platform);
            }
        }

        void ShareOnPlatform(SharePlatform platform) {
            // The balance is captured before sharing so the coin effect can count from the old
            // amount to the new one.
            var beforeMoney = Wallet.Money;
            CeremonyShare.Share (platform, _ceremonyToShare, UserEquip.Deck, CeremonyMessageSelector.MessageIdx, _recordResult, (gotReward) => {
                OnShareComplete (platform, gotReward, beforeMoney);
            });
        }

        void OnShareComplete(SharePlatform platform, bool gotReward, Money beforeMoney) {
            // Without a reward, the bonus displays and the coin effect are left untouched.
            if (!gotReward) {
                return;
            }

            ShareButton.RefreshBonus ();
            PlatformButtons.RefreshBonus ();

            var t = PlatformButtons.ButtonTransformForPlatform (platform);
            ResultPanel.Cur.PlayCoinEffect (t, beforeMoney, Wallet.Money);
        }
    }
}
