/*
 * Lays out and animates the result body: title, stats, achievement button, reward and one of two
 * button rows. PrepareIntro resets every piece and chooses either the next-button row or the
 * play-button row. Align stacks the active widgets vertically, and PlayIntro slides the whole
 * content in and starts the reward. When the next row is showing, tapping Next slides the reward
 * and next row off to the left and brings the play row in from the right. It also pushes a
 * back-key handler that reverses this move.
 */
using UnityEngine;
using DG.Tweening;

namespace Solitaire
{
    public class ResultContent : MonoBehaviour
    {
        [SerializeField] public Transform Body;
        [SerializeField] public UILabel Title;
        [SerializeField] public ResultStats Stats;
        [SerializeField] public ResultAchievementUnlock AchievementUnlock;
        [SerializeField] public ResultReward Reward;
        [SerializeField] public ResultNextButtons NextButtons;
        [SerializeField] public ResultPlayButtons PlayButtons;

        /// <summary>
        /// Holds the choice made in PrepareIntro, so an aspect change can realign with it and the
        /// back key can check whether a next row exists to return to.
        /// </summary>
        bool _didShowNextButtons;

        void Start()
        {
            NGUIHelper.AddOnClick(NextButtons.Next, TransferToPlayButtons);
        }

        void OnEnable()
        {
            Reward.SetGOActive(true);
        }

        void OnDisable()
        {
            BackKeyBinder.TryErase(this);
        }

        public void PrepareIntro(GameResult result, bool shouldShowNextButtons)
        {
            // Clears any back-key handler left over from an earlier transfer, since the content is
            // being reset to its starting row.
            BackKeyBinder.TryErase(this);

            // stats
            Stats.Show(result.Record);

            // achv
            AchievementUnlock.SetGOActive(result.CompletedAchievements);

            // reward
            Reward.SetGOActive(true);
            // A previous transfer may have slid the reward off-screen, so its tween is killed and
            // it is put back at x 0.
            Reward.transform.DOKill(false);
            Reward.transform.SetLocalPosX(0f);
            Reward.Prepare(result.Money);

            // show next or play buttons
            _didShowNextButtons = shouldShowNextButtons;
            // Both rows are recentred because a transfer can leave them offset; only one of them
            // is then activated.
            NextButtons.transform.SetLocalPosX(0f);
            NextButtons.SetGOActive(shouldShowNextButtons);
            PlayButtons.transform.SetLocalPosX(0);
            PlayButtons.SetGOActive(!shouldShowNextButtons);

            // align
            Align(ScreenAspectHandler.Cur, shouldShowNextButtons);
        }

        public void PlayIntro(ScreenAspect aspect)
        {
            // find and update rect
            gameObject.FindRect().ResetAndUpdateAnchors();

            float moveAmount = 667f;
            // Wide screens slide the content in from 667 units to the right, tall screens from 667
            // units below. Either way it reaches the origin over 1 second.
            Vector2 from = !ScreenAspectHelper.IsTall(aspect) ?
                           new Vector2(moveAmount, 0f) :
                           new Vector2(0f, -moveAmount);

            // tween move
            Transform t = transform;
            t.DOKill(false);
            t.localPosition = from;
            t.DOLocalMove(Vector3.zero, 1f);

            // 少し待ってから報奨を再生
            Reward.Play(1.2f);
        }

        public void Align
            (ScreenAspect aspect,
             bool shouldShowNextButtons)
        {
            bool tall = ScreenAspectHelper.IsTall(aspect);
            bool wide = !tall;

            // On wide screens the stats and achievement rows each get 5 extra units of padding.
            int paddingEx = !tall ? 5 : 0;

            // work on local y
            float h = 0f;

            // init
            int initPadding = 40;
            // The padding above the title starts at 40. It drops by 30 with the achievement button
            // and rises by 5 with stats, 15 with next buttons and 20 on wide screens. For example,
            // wide with stats and next buttons but no achievement gives 40+5+15+20 = 80.
            if (AchievementUnlock.IsGOActiveSelf())
            {
                initPadding -= 30;
            }
            if (Stats.IsGOActiveSelf())
            {
                initPadding += 5;
            }
            if (shouldShowNextButtons)
            {
                initPadding += 15;
            }
            if (wide)
            {
                initPadding += 20;
            }
            PlaceBelow(Title, initPadding, ref h);

            PlaceBelowIfActive(Stats.FindWidget(), 10 + paddingEx, ref h);
            PlaceBelowIfActive(AchievementUnlock.FindWidget(), 5 + paddingEx, ref h);

            if (wide)
            {
                // On wide screens this leaves an extra 25-unit gap before the reward.
                h -= 25f;
            }

            if (!shouldShowNextButtons)
            {
                PlaceBelow(Reward.FindWidget(), 10, ref h);
                PlaceBelow(PlayButtons.FindWidget(), 15, ref h);
            }
            else
            {
                PlaceBelow(Reward.FindWidget(), 30, ref h);
                PlaceBelow(NextButtons.FindWidget(), 30, ref h);

                // middle position of reward and next button
                float rewardY = Reward.transform.localPosition.y;
                float nextY   = NextButtons.transform.localPosition.y;
                PlayButtons.transform.SetLocalPosY((rewardY + nextY) / 2f);
            }

            // At this point h is minus the total stacked height. Raising Body by half of it
            // centres the stack; for example, a total of 600 puts Body at y 300.
            Body.SetLocalPosY(-h / 2f);
        }

        /// <summary>
        /// Centres the widget padding below the cursor h, then moves h down by its height plus
        /// padding on both sides. For example, h 0, height 100 and padding 10 centre it at -60 and
        /// leave h at -120. wh / 2 is integer division, so odd heights lose half a unit.
        /// </summary>
        void PlaceBelow(UIWidget w, int padding, ref float h)
        {
            int wh = w.height;
            w.transform.SetLocalPosY(h - padding - (wh / 2));
            h -= wh + padding * 2;
        }

        void PlaceBelowIfActive(UIWidget w, int padding, ref float h)
        {
            if (!w.IsGOActiveSelf())
            {
                return;
            }

            PlaceBelow(w, padding, ref h);
        }

        public void ChangeScreenAspect(ScreenAspect aspect)
        {
            // stats is wide exclusively
            bool wide = ScreenAspectHelper.IsWide(aspect);
            Stats.SetGOActive(wide);

            // resort
            Align(aspect, _didShowNextButtons);
        }

        float GetTransferMove(bool left)
        {
            // The slide distance is the panel width plus 60, so a row moved this far ends beyond
            // the panel's width.
            float f = Body.FindPanel().width + 60f;
            return left ? -f : f;
        }

        void MoveAndDeactivate(Transform t, bool toLeft)
        {
            // Inactive objects are left alone. Active ones slide out over 0.6 seconds and are
            // deactivated when their tween completes.
            if (!t.IsGOActiveSelf())
            {
                return;
            }

            const float DUR = 0.6f;
            t.DOKill(false);
            t.DOLocalMoveX(GetTransferMove(toLeft), DUR)
             .OnCompleteDeactivate(t.gameObject);
        }

        void ActivateAndMoveCenter(Transform t, bool fromLeft)
        {
            // An active object only has its tween stopped and slides back from wherever it is, so
            // reversing mid-transfer turns it around. An inactive one is activated and first
            // placed off-screen on the given side.
            if (t.IsGOActiveSelf())
            {
                t.DOKill(false);
            }
            else
            {
                t.SetGOActive(true);
                t.SetLocalPosX(GetTransferMove(fromLeft));
            }

            const float DUR = 0.6f;
            t.DOLocalMoveX(0f, DUR);
        }

        void TransferToPlayButtons()
        {
            MoveAndDeactivate(Reward.transform,      true);
            MoveAndDeactivate(NextButtons.transform, true);
            ActivateAndMoveCenter(PlayButtons.transform,   false);

            // The back key then calls TryBackToNextButtons, which reverses this transfer and
            // erases the handler.
            BackKeyBinder.Push(this, TryBackToNextButtons);
        }

        void TryBackToNextButtons()
        {
            // If no next row was shown, an error is logged and nothing moves.
            if (!_didShowNextButtons)
            {
                Debug.LogError("not even show next buttons");
                return;
            }

            ActivateAndMoveCenter(Reward.transform,      true);
            ActivateAndMoveCenter(NextButtons.transform, true);
            MoveAndDeactivate(PlayButtons.transform,     false);

            BackKeyBinder.Erase(this);
        }
    }
}
