/*
 * Animates the coins earned in a game: a base amount, then optional daily and three-card bonuses
 * added one after the other. Prepare stores the base and running totals and resets every element.
 * The bonus badges start at zero scale and the speech bubble at zero width and alpha. Play waits,
 * widens the bubble and slides the row into positions computed by CalculateFinalLayout. It then
 * pops in each bonus and counts the total label up to the new sum, and finally raises OnDonePlay.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Solitaire
{
    public class ResultReward : MonoBehaviour
    {
        [SerializeField] public Transform Container;

        [SerializeField] public UI2DSprite CoinIcon;

        [SerializeField] public UILabel EarnTotal;

        [SerializeField] public UI2DSprite DailyBonus;
        [SerializeField] public UI2DSprite ThreeCardBonus;

        [SerializeField] public UI2DSprite SpeechBubble;

        Transform _tEarnTotal;
        Transform _tDailyBonus;
        Transform _tThreeCard;
        Transform _tSpeechBubble;

        /// <summary>
        /// These are running totals: the base, the base plus the daily bonus, then that plus the
        /// three-card bonus. Play counts the label from one to the next.
        /// </summary>
        Money _earnBase;
        Money _earnAfterDailyBonus;
        Money _earnAfterThreeCardBonus;

        public System.Action OnDonePlay;

        /// <summary>
        /// Target local X positions for the reward row's elements, plus the speech bubble's width.
        /// </summary>
        struct Layout
        {
            public int EarnTotal;
            public int SpeechBubble;
            public int SpeechBubbleWidth;
            public int DailyBonus;
            public int ThreeCard;
        }

        void Awake()
        {
            _tEarnTotal     = EarnTotal.transform;
            _tDailyBonus    = DailyBonus.transform;
            _tThreeCard     = ThreeCardBonus.transform;
            _tSpeechBubble  = SpeechBubble.transform;
        }
        
        void Start()
        {
            // Tapping the daily bonus badge opens the daily bonus popup under the UI root. If no
            // root exists, the newly created popup is left without a parent.
            NGUIHelper.SetOnClick(DailyBonus, () =>
            {
                var popup = R.UI.InstantiateDailyBonusPopup();
                var uiroot = UIRoot.cur;
                if (uiroot == null)
                {
                    return;
                }
                popup.transform.SetParent(uiroot.transform, false);
            });
        }

        void OnEnable()
        {
            var aspect = ScreenAspectHandler.Cur;
            ChangeScreenAspect(aspect);
        }
        
        public void Prepare(GameMoneyResult result)
        {
            StopAllCoroutines();

            _earnBase              = result.EarnBase;
            // Amounts are summed as ints and cast back to Money. For example, a base of 100 with a
            // daily bonus of 100 and a three-card bonus of 50 gives totals of 200 and 250.
            _earnAfterDailyBonus   = (Money)((int)_earnBase + (int)result.EarnByDailyBonus);
            _earnAfterThreeCardBonus = (Money)((int)_earnAfterDailyBonus + (int)result.EarnByThreeCardBonus);

            // earn total label
            _tEarnTotal.DOKill(false);
            _tEarnTotal.SetLocalPosX(0);
            EarnTotal.DOKill(false);
            // The label starts at the base amount, and each bonus step counts up from here.
            EarnTotal.text = result.EarnBase.ToString();

            // daily bonus
            bool hasDailyBonus = result.DailyBonusMultiplier != 1;
            DailyBonus.SetGOActive(hasDailyBonus);
            if (hasDailyBonus)
            {
                _tDailyBonus.DOKill(false);
                _tDailyBonus.SetLocalPosX(0);
                // Zero scale keeps the badge invisible until TweenAppearBonus grows it.
                _tDailyBonus.SetLocalScale0();
            }

            // three card bonus
            bool hasThreeCardBonus = result.EarnByThreeCardBonus != (Money)0;
            ThreeCardBonus.SetGOActive(hasThreeCardBonus);
            if (hasThreeCardBonus)
            {
                _tThreeCard.DOKill(false);
                _tThreeCard.SetLocalPosX(0);
                _tThreeCard.SetLocalScale0();
            }

            // speech bubble layout
            bool hasSpeechBubble = hasDailyBonus || hasThreeCardBonus;
            SpeechBubble.SetGOActive(hasSpeechBubble);
            if (hasSpeechBubble)
            {
                SpeechBubble.DOKill(false);
                // Zero width and alpha let the bubble fade in and stretch open during Play.
                SpeechBubble.width = 0;
                SpeechBubble.alpha = 0f;
                _tSpeechBubble.SetLocalPosX(0);
                _tSpeechBubble.DOKill(false);

            }
        }

        public void Play(float delay)
        {
            StartCoroutine(CoroutinePlay(delay));
        }

        IEnumerator CoroutinePlay(float delay)
        {
            yield return new WaitForSeconds(delay);

            Money earn = _earnBase;

            // Which steps to play is read from the badges' active state set by Prepare, not from
            // the stored money.
            bool dailyBonus = DailyBonus.IsGOActiveSelf();
            bool threeCard  = ThreeCardBonus.IsGOActiveSelf();
            bool speechBubble = dailyBonus || threeCard;
            if (speechBubble)
            {
                SpeechBubble.DOFadeIn(1f);
            }

            // from daily to three... 
            if (dailyBonus)
            {
                // This layout covers the daily bonus alone. The three-card step later computes the
                // final layout with both bonuses.
                var l = CalculateFinalLayout(true, false);

                TweenBubbleWidth(l.SpeechBubbleWidth, 0.5f);
                // Only the total label and the bubble move here. The daily badge is placed
                // directly at its X when it appears.
                TweenLayout(l, true, false, false, 0.6f, 0f);

                // A 0.15 s pause lets the row start moving before the badge pops in at its final
                // X.
                yield return new WaitForSeconds(0.15f);

                TweenAppearBonus(_tDailyBonus, l.DailyBonus, 0.6f);
                // The label counts from the current total to the new total over 0.5 s, starting
                // 0.25 s later. earn then holds the new total for the next step.
                SoundHelper.DOTextMoneyWithCoinResultBonusSound(EarnTotal, earn, _earnAfterDailyBonus, 0.5f).SetDelay(0.25f);
                earn = _earnAfterDailyBonus;
                DOTweenHelper.SetEaseInOutFlashForever(_tDailyBonus.DOScale(1f, 2f).SetDelay(0.35f));

                if (threeCard)
                {
                    // The extra 0.8 s wait applies only when a three-card step follows.
                    yield return new WaitForSeconds(0.8f);
                }
            }

            if (threeCard)
            {
                var l = CalculateFinalLayout(dailyBonus, true);

                TweenBubbleWidth(l.SpeechBubbleWidth, 0.5f);
                // Here the daily badge moves too. With both bonuses it shifts left, from 93 to
                // -32, to make room for the three-card badge.
                TweenLayout(l, true, true, false, 0.6f, 0f);

                yield return new WaitForSeconds(0.15f);

                TweenAppearBonus(_tThreeCard, l.ThreeCard, 0.6f);
                SoundHelper.DOTextMoneyWithCoinResultBonusSound(EarnTotal, earn, _earnAfterThreeCardBonus, 0.5f).SetDelay(0.25f);
                earn = _earnAfterThreeCardBonus;
            }

            // Final pause before OnDonePlay: 0.3 s with no bonus, 1 s otherwise.
            yield return new WaitForSeconds(!speechBubble ? 0.3f : 1f);

            OnDonePlay.CheckAndCall();
        }

        /// <summary>
        /// Lays the elements out left to right from x 100. The bubble starts there and its content
        /// 15 further on; the daily bonus takes 235 and the three-card bonus 250. Everything then
        /// shifts left by xAdjust to centre the row. Daily only: x ends at 350, xAdjust is 135,
        /// EarnTotal is -135, the bubble starts at -35 with width 250, and the daily badge sits at
        /// 115+113-135 = 93.
        /// </summary>
        static Layout CalculateFinalLayout(bool dailyBonus, bool threeCard)
        {
            // With no bonus every value is zero, so the total label stays centred and the bubble
            // has no width.
            if (!dailyBonus && !threeCard)
            {
                return new Layout();
            }

            // x of money
            int x = 100;

            // x of speech bubble
            int xBubbleBegin = x;
            x += 15;

            int xBubbleEnd = 0;

            // x of daily bonus
            int xDaily = 0;

            // x of three card bonus
            int xThreeCard = 0;

            if (dailyBonus)
            {
                xDaily = x;
                x += 235;
            }

            if (threeCard)
            {
                xThreeCard = x;
                x += 250;
            }

            xBubbleEnd = x;

            // xAdjust uses integer division. With the three-card bonus only, x is 365, which gives
            // 182 - 40 = 142.
            int xAdjust = x / 2 - 40;

            return new Layout()
            {
                EarnTotal           = -xAdjust,
                SpeechBubble        = xBubbleBegin - xAdjust,
                SpeechBubbleWidth   = xBubbleEnd - xBubbleBegin,
                DailyBonus          = xDaily + 113 - xAdjust,
                ThreeCard           = xThreeCard + 119 - xAdjust,
            };
        }

        void TweenLayout(Layout l, bool speechBubble, bool dailyBonus, bool threeCard, float dur, float delay)
        {
            TweenMove(_tEarnTotal, l.EarnTotal, dur, delay);

            if (speechBubble)
            {
                TweenMove(_tSpeechBubble, l.SpeechBubble, dur, delay);
            }

            if (dailyBonus)
            {
                TweenMove(_tDailyBonus, l.DailyBonus, dur, delay);
            }

            if (threeCard)
            {
                TweenMove(_tThreeCard, l.ThreeCard, dur, delay);
            }
        }

        static void TweenMove(Transform t, int x, float dur, float delay)
        {
            t.DOLocalMoveX(x, dur).SetDelay(delay);
        }

        Tweener TweenBubbleWidth(int endValue, float dur)
        {
            // The width is tweened through a float setter truncated to int. The tween uses the
            // bubble as its id, so SpeechBubble.DOKill in Prepare stops it.
            return DOTween.To(x => SpeechBubble.width = (int)x, SpeechBubble.width, endValue, dur)
                          .SetId(SpeechBubble);
        }

        Tweener TweenAppearBonus(Transform t, int x, float dur)
        {
            // The badge is placed at its final X before scaling, so it appears in place rather
            // than sliding in.
            t.SetLocalPosX(x);
            return t.DOScale1(dur).SetEase(Ease.OutBack);
        }

        void ChangeScreenAspect(ScreenAspect aspect)
        {
            // Each time the object is enabled, the container is scaled to 1 or 0.9, chosen by the
            // current screen aspect.
            Container.SetLocalScale(aspect.Switch(1f, 0.9f));
        }
    }
}
