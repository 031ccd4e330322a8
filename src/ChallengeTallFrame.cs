/*
 * Tall-layout frame of the challenge screen. It forwards close clicks and each tab button's click
 * as IChallengeFrame events carrying the tab type. ShowTab sets the title and the selected state
 * of both buttons.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    public class ChallengeTallFrame : MonoBehaviour, IChallengeFrame
    {
        public UILabel Title;
        public UIWidget CloseButton;
        public ChallengeTallBottomTabButton TabButtonAchievement;
        public ChallengeTallBottomTabButton TabButtonStatistics;

        private void Start()
        {
            this.CloseButton.AddOnClick(() => { this.OnCloseClicked.CheckAndCall(); });
            // The buttons raise a plain Action, so each lambda adds its own tab type.
            this.TabButtonAchievement.OnClick += () => this.OnTabSelected.CheckAndCall(ChallengeTabType.Achievement);
            this.TabButtonStatistics.OnClick += () => this.OnTabSelected.CheckAndCall(ChallengeTabType.Statistics);
        }

        public void ShowTab(ChallengeTabType tabType)
        {
            this.Title.text = tabType.ToTitle();
            this.TabButtonAchievement.SetSelected(tabType == ChallengeTabType.Achievement);
            this.TabButtonStatistics.SetSelected(tabType == ChallengeTabType.Statistics);
        }

        public Action OnCloseClicked { get; set; }
        public Action<ChallengeTabType> OnTabSelected { get; set; }
    }
}
