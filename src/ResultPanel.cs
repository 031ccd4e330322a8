/*
 * Drives the result screen as a whole and exposes the live instance through the static Cur from
 * Awake until OnDestroy. Show needs a non-null result; it prepares both content pieces, the record
 * badge and a reward callback. PlayIntro then applies the current screen aspect and starts the
 * animations. When the reward sequence finishes, coins fly from its icon to the ceremony coin
 * counter. The play buttons return the panel to its pool and restart the game through the
 * GameManager captured in OnEnable. Done first lets a rating popup open.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

namespace Solitaire
{
    public class ResultPanel : MonoBehaviour
    {
        public static ResultPanel Cur;

        GameManager _gm;

        [SerializeField] public ResultCeremonyContent  CeremonyContent;
        [SerializeField] public ResultContent          ResultContent;

        [SerializeField] public UIPanel CoinEffectPanel;

        [SerializeField] public GameObject RecordBadge;

        void Awake()
        {
            Cur = this;

            var pb = ResultContent.PlayButtons;
            NGUIHelper.AddOnClick(pb.NewGame, OnClickNewGame);
            NGUIHelper.AddOnClick(pb.Retry, OnClickRetry);
            NGUIHelper.AddOnClick(pb.Done, OnClickDone);

            var nb = ResultContent.NextButtons;
            NGUIHelper.AddOnClick(nb.Gasha, OnClickGasha);
        }

        void OnDestroy()
        {
            Cur = null;
        }

        void Start()
        {
            ChangeScreenAspect(ScreenAspectHandler.Cur);
        }

        void OnEnable()
        {
            _gm = GameManager.Cur;
        }

        void OnDisable()
        {
            _gm = null;

            ResultContent.transform.DOKill(false);
        }

        public void Show(GameResult result, bool shouldShowNextButtons)
        {
            if (result == null)
            {
                Debug.LogError("given result is null.");
                return;
            }

            // ceremony content
            CeremonyContent.PrepareIntro(result);

            // content
            ResultContent.PrepareIntro(result, shouldShowNextButtons);
            // The coin effect panel is one depth above the content body (37 over 36), so the
            // flying coins draw over the reward.
            ResultContent.Body.FindPanel().depth = 36;

            CoinEffectPanel.depth = 37;

            // record badge
            bool isNewRecord = result.Record.AnyBest();
            // PlayIntro reads this active state to decide whether to animate the badge in.
            RecordBadge.SetActive(isNewRecord);

            // set reward callback
            var reward = ResultContent.Reward;
            // Bound here so that the coin effect starts from the reward's coin icon once
            // ResultReward raises OnDonePlay.
            reward.OnDonePlay = () =>
            {
                PlayCoinEffect(reward.CoinIcon.transform);
            };
        }

        public void PlayIntro()
        {
            // Stopping coroutines cancels any coin effect still running from an earlier showing.
            StopAllCoroutines();

            var aspect = ScreenAspectHandler.Cur;

            ChangeScreenAspect(aspect);

            CeremonyContent.PlayIntro();
            ResultContent.PlayIntro(aspect);

            if (RecordBadge.activeSelf)
            {
                ShowBadgeWithAnimation();
            }
        }

        public void PlayCoinEffect(Transform srcTrans, Money beforeMoney, Money afterMoney)
        {
            // Reloads the counter's before and after money, so this overload can play the effect
            // for amounts other than the last result's.
            CeremonyContent.SlideCoin.Prepare(beforeMoney, afterMoney);

            PlayCoinEffect(srcTrans);
        }

        void PlayCoinEffect(Transform srcTrans)
        {
            StopAllCoroutines();

            int signageDiff = (int)CeremonyContent.SlideCoin.Signage.Diff;

            // The coin count depends on the counter's difference: under 30 gives 5, 30 to 49 gives
            // 8, and 50 or more gives 12. For example, a difference of 40 sends 8 coins. The int
            // cast truncates, and a negative difference falls into the 5 case.
            int coinCount = (signageDiff < 50) ? ((signageDiff < 30) ? 5 : 8) : 12;

            CeremonyContent.SlideCoin.PlayIncrease(0.5f);

            StartCoroutine(CoroutineCoinEffect(srcTrans, coinCount, 0.03f));
        }

        IEnumerator CoroutineCoinEffect(Transform srcTrans, int count, float interval)
        {
            // dest transform
            var coinEffectTrans = CoinEffectPanel.transform;
            var coinIconTrans = CeremonyContent.SlideCoin.CoinIcon.transform;

            // This method has no yield. It returns the CommonFX enumerator directly, and
            // StartCoroutine runs that enumerator on this component, so StopAllCoroutines here
            // also stops it.
            return CommonFX.CoroutineReceiveCoin(
                coinEffectTrans, srcTrans, coinIconTrans, count, interval, 1f, 0.8f);
        }

        void ShowBadgeWithAnimation()
        {
            var t = RecordBadge.transform;
            t.DOKill(false);
            // The badge starts at zero scale and grows to 1 after a 1-second delay with an
            // overshooting ease.
            t.localScale = Vector3.zero;

            const float DUR = 0.5f;
            t.DOScale(1f, DUR)
             .SetEase(Ease.OutBack)
             .SetDelay(1.0f);
        }

        void ChangeScreenAspect(ScreenAspect aspect)
        {
            ResultContent.ChangeScreenAspect(aspect);
        }

        void PushToPoolSelf()
        {
            R.HUD.PushResultPanel(this);
        }

        void RestartGame(GameRestartMode mode)
        {
            // If no GameManager was captured in OnEnable, the click does nothing.
            if (_gm == null)
            {
                return;
            }

            // A local copy keeps the manager available for the call below, even if pooling
            // disables the panel and OnDisable clears _gm.
            var gm = _gm;

            PushToPoolSelf();

            gm.RestartGame(mode);
        }

        void OnClickNewGame()
        {
            RestartGame(GameRestartMode.NewGame);
        }

        void OnClickRetry()
        {
            RestartGame(GameRestartMode.Retry);
        }

        void OnClickDone()
        {
            // check possibility of rating popup
            var popup = RateGameChecker.TryOpen();
            // With no popup, the game restarts at once. Otherwise the restart waits for the
            // popup's OnClose, which the popup raises when it is destroyed.
            if (popup == null)
            {
                JustDone();
            }
            else
            {
                popup.OnClose = JustDone;
            }
        }

        void JustDone()
        {
            RestartGame(GameRestartMode.Done);
        }

        void OnClickGasha()
        {
            DeckGashaHelper.BuyGashaWithCoinAndLoadScene(false);
        }
    }
}
