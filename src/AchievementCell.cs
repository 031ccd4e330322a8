/*
 * Renders one achievement entry in a recycled list and animates the claim of its reward. Show
 * clears leftover tweens and scale, then records the shown key and theme. It fills the text and
 * progress bar, picks the right-side content by state, repaints colors and repositions the labels.
 * A click on the claim button collapses the cell vertically and passes the cell and
 * RefreshAfterAcceptingReward to PleaseConfirmReward. That callback later returns the claimed key,
 * and the cell re-expands in the rewarded look only if it still shows that key.
 * _wasRewardRequested blocks a second claim until the next Show.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Plain data for one cell, built by AchievementTab.AppendCellModels; the progress fields are
    /// read only when HasProgress is set and the state is OnProgress.
    /// </summary>
    public class AchievementCellModel
    {
        public AchievementKey Key;
        public AchievementState State;
        public string Title;
        public string Goal;
        public bool HasProgress;
        /// <summary>
        /// RequirementCur and RequirementTotal become the "cur / total" text and the bar fill; 3
        /// and 10 give "3 / 10" and a fill of 0.3.
        /// </summary>
        public int RequirementTotal;
        public int RequirementCur;
        /// <summary>
        /// Left at its default for rewarded items, which show a trophy instead of an amount.
        /// </summary>
        public Money RewardAmount;
    }

    public class AchievementCell : MonoBehaviour
    {
        public UI2DSprite BG;

        public UILabel Title;
        public UILabel Goal;

        public GameObject ProgressParent;
        public UILabel ProgressText;
        public UI2DSprite ProgressCur;

        public UILabel RewardAmount;
        public UI2DSprite RewardCoinIcon;

        public UIWidget GetRewardButton;
        public UILabel GetRewardAmount;

        public UI2DSprite TrophyIcon;
        public UI2DSprite TrophyPattern;

        public GameObject CheckMark;

        public GameObject RewardParent;
        public GameObject GetRewardParent;
        public GameObject TrophyParent;

        /// <summary>
        /// Key of the model last given to Show. AchievementTab skips Show when a rebound model has
        /// this key, and the reward callback compares against it to ignore a cell that was recycled
        /// to another item.
        /// </summary>
        public AchievementKey LastShownItemKey;
        /// <summary>
        /// Kept so the post-reward repaint can reuse the theme; it is null until the first Show.
        /// </summary>
        private DeckTheme _lastShownTheme;

        /// <summary>
        /// Set on a claim click and cleared by Show; it also makes RefreshAfterAcceptingReward
        /// reject a callback when no claim is pending.
        /// </summary>
        private bool _wasRewardRequested = false;

        /// <summary>
        /// Called with this cell and a callback that expects the claimed key; AchievementTab
        /// assigns it when it creates the rows.
        /// </summary>
        public Action<AchievementCell, Action<AchievementKey>> PleaseConfirmReward;

        private void Start()
        {
            GetRewardButton.SetOnClick(RequestAccept);
        }

        /// <summary>
        /// Subscribing in OnEnable and unsubscribing in OnDisable keeps hidden, recycled cells from
        /// reacting to aspect changes.
        /// </summary>
        private void OnEnable()
        {
            ScreenAspectHandler.AfterScreenAspectChange += AfterScreenAspectChange;
        }

        private void OnDisable()
        {
            ScreenAspectHandler.AfterScreenAspectChange -= AfterScreenAspectChange;
        }

        public void Show(AchievementCellModel model, DeckTheme theme)
        {
            this._wasRewardRequested = false;

            // A recycled cell may still be mid-collapse from a claim, so its tweens are killed and
            // its scale is restored before it shows new data.
            this.transform.DOKill();
            this.transform.SetLocalScale1();

            // Stops the trophy pattern's rotation tween, which SetRightContentActive starts again
            // when needed.
            this.TrophyPattern.transform.DOKill();
            this.TrophyIcon.transform.DOKill();
            this.TrophyIcon.transform.SetLocalScale1();

            this.CheckMark.transform.DOKill();
            this.CheckMark.transform.SetLocalScale1();

            this.LastShownItemKey = model.Key;
            this._lastShownTheme = theme;

            this.Title.text = model.Title;
            this.Goal.text = model.Goal;

            // Only unfinished items get a bar; completed but unclaimed items show the claim button
            // instead.
            bool activeProgress = model.HasProgress && model.State == AchievementState.OnProgress;

            this.ProgressParent.SetActive(activeProgress);
            if (activeProgress)
            {
                this.ProgressText.text = $"{model.RequirementCur} / {model.RequirementTotal}";
                // The float cast avoids integer division, which would turn 3/10 into 0.
                this.ProgressCur.fillAmount = model.RequirementCur / (float)model.RequirementTotal;
            }

            this.SetRightContentActive(model.State);

            this.RePaintStateDependentColor(model.State, theme);

            this.CheckMark.SetActive(model.State == AchievementState.Rewarded);

            // SetRightContentActive has just toggled these parents, so only the visible amount
            // label gets text.
            if (this.RewardParent.activeSelf)
            {
                this.RewardAmount.text = model.RewardAmount.ToString();
            }

            if (this.GetRewardParent.activeSelf)
            {
                this.GetRewardAmount.text = model.RewardAmount.ToString();
            }

            // Reposition reads Goal.processedText, so it must run after the goal text is set.
            this.Reposition();
        }

        private void Reposition()
        {
            // The goal counts as two lines when the label's wrapped text contains a newline.
            bool twoLineGoal = this.Goal.processedText.Contains("\n");

            bool progressActive = this.ProgressParent.activeSelf;
            // Y values for title, goal and progress; for example a one-line goal with no bar puts
            // the title at 34 and the goal at -30, and the hidden bar's 0 has no effect.
            if (progressActive)
            {
                if (twoLineGoal)
                {
                    this.RepositionLabelsY(85, 8, -76);
                }
                else
                {
                    this.RepositionLabelsY(72, 8, -68);
                }
            }
            else
            {
                if (twoLineGoal)
                {
                    this.RepositionLabelsY(50, -25, 0);
                }
                else
                {
                    this.RepositionLabelsY(34, -30, 0);
                }
            }

            this.RepositionCheck();
        }

        private void RepositionLabelsY(int title, int goal, int progress)
        {
            this.Title.transform.SetLocalPosY(title);
            this.Goal.transform.SetLocalPosY(goal);
            this.ProgressParent.transform.SetLocalPosY(progress);
        }

        /// <summary>
        /// Puts the check mark 30 units right of the title's rendered text and 2 units up. It
        /// measures by letting the label take its natural width, capped at the layout width, and
        /// then restores that width.
        /// </summary>
        private void RepositionCheck()
        {
            if (!this.CheckMark.activeSelf)
            {
                return;
            }

            var tightWidth = this.Title.width;
            // If the natural width exceeds the layout width, it is cut back and the text is
            // reprocessed. With a layout width of 400, text of width 250 places the check at x+280
            // and text of width 500 places it at x+430.
            this.Title.AssumeNaturalSize();
            if (this.Title.width > tightWidth)
            {
                this.Title.width = tightWidth;
                this.Title.ProcessText();
            }

            Vector2 pos = this.Title.transform.localPosition;
            pos.x += this.Title.width + 30;
            pos.y += 2;
            this.CheckMark.transform.SetLocalPosXY(pos);
            this.Title.width = tightWidth;
        }

        /// <summary>
        /// Hides the check at scale 0, waits 0.1 s for the layout to settle after an aspect change,
        /// then measures again and pops it in.
        /// </summary>
        private IEnumerator CoroutineRepositionCheckAfterDelay()
        {
            this.CheckMark.transform.DOKill();
            this.CheckMark.transform.SetLocalScale0();

            yield return new WaitForSeconds(0.1f);

            this.RepositionCheck();
            this.TweenCheck();
        }

        private Tween TweenCheck()
        {
            var tr = this.CheckMark.transform;
            // Kills an earlier check tween so the two do not compete; the tween is returned so the
            // caller can add a delay.
            tr.DOKill();
            return DOTweenCustom.AppearScale(tr, 0.2f);
        }

        /// <summary>
        /// OnProgress shows the reward amount, Completed shows the claim button and Rewarded shows
        /// the trophy, one at a time.
        /// </summary>
        private void SetRightContentActive(AchievementState state)
        {
            this.RewardParent.SetActive(state == AchievementState.OnProgress);
            this.GetRewardParent.SetActive(state == AchievementState.Completed);
            this.TrophyParent.SetActive(state == AchievementState.Rewarded);

            if (this.TrophyParent.activeSelf)
            {
                this.TrophyPattern.transform.DOLocalRotateForever(3, true);
            }
        }

        private void RePaintStateDependentColor(AchievementState state, DeckTheme theme)
        {
            // OnProgress and Completed items share the active colors; only rewarded items use the
            // complete colors.
            if (state != AchievementState.Rewarded)
            {
                DeckThemeHelper.Apply(theme, this.BG, ColorTag.AchievementActiveBG);
                DeckThemeHelper.Apply(theme, this.Title, ColorTag.AchievementActiveTitle);
                DeckThemeHelper.Apply(theme, this.Goal, ColorTag.AchievementActiveGoal);
            }
            else
            {
                DeckThemeHelper.Apply(theme, this.BG, ColorTag.AchievementCompleteBG);
                DeckThemeHelper.Apply(theme, this.Title, ColorTag.AchievementCompleteTitle);
                DeckThemeHelper.Apply(theme, this.Goal, ColorTag.AchievementCompleteGoal);
            }
        }

        private void RequestAccept()
        {
            if (this._wasRewardRequested)
            {
                Debug.LogWarning("request again.");
                return;
            }

            this._wasRewardRequested = true;

            // Collapses the cell to zero height over 0.12 s after a 0.12 s delay;
            // RefreshAfterAcceptingReward expands it again.
            this.transform.DOScaleY(0, 0.12f).SetDelay(0.12f).SetEase(Ease.OutSine);

            this.PleaseConfirmReward.CheckAndCall(this, RefreshAfterAcceptingReward);
        }

        private void RefreshAfterAcceptingReward(AchievementKey oldKey)
        {
            if (!this._wasRewardRequested)
            {
                Debug.LogError("reward is not requested");
                return;
            }

            // The cell may have been rebound to another item while the claim animation waited. The
            // tab has already marked the model as rewarded, so a later Show draws it correctly.
            if (this.LastShownItemKey != oldKey)
            {
                return;
            }

            R.Sound.PlayAchievementJingle();

            // The rewarded look is set piece by piece instead of through Show, so the running
            // collapse and expand tweens are not killed. _wasRewardRequested stays true, which
            // blocks another claim until the next Show.
            this.ProgressParent.SetActive(false);

            this.CheckMark.SetActive(true);
            this.SetRightContentActive(AchievementState.Rewarded);

            if (this._lastShownTheme != null)
            {
                this.RePaintStateDependentColor(AchievementState.Rewarded, this._lastShownTheme);
            }
            else
            {
                Debug.LogError("refresh before show");
            }

            this.Reposition();

            this.transform.DOScaleY(1, 0.12f).SetEase(Ease.InSine);

            // The trophy pops in at 1.1 scale and settles to 1 over 3 s.
            this.TrophyIcon.transform.SetLocalScale(1.1f);
            this.TrophyIcon.transform.DOScale(1f, 3);

            this.TweenCheck().SetDelay(0.12f);
        }

        private void AfterScreenAspectChange(ScreenAspect aspect)
        {
            // A coroutine is used because the title width is only valid after the new layout has
            // applied.
            this.StartCoroutine(this.CoroutineRepositionCheckAfterDelay());
        }
    }
}
