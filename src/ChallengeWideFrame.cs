/*
 * Wide-layout frame with no title label. Close and tab clicks are forwarded as IChallengeFrame
 * events, and ShowTab only updates which top tab button is selected.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    public class ChallengeWideFrame : MonoBehaviour, IChallengeFrame
    {
        public UIWidget CloseButton;
        public ChallengeWideTopTabButton TabButtonAchievement;
        public ChallengeWideTopTabButton TabButtonStatistics;

        private void Start()
        {
            this.CloseButton.AddOnClick(() => { this.OnCloseClicked.CheckAndCall(); });
            this.TabButtonAchievement.OnClick += () => this.OnTabSelected.CheckAndCall(ChallengeTabType.Achievement);
            this.TabButtonStatistics.OnClick += () => this.OnTabSelected.CheckAndCall(ChallengeTabType.Statistics);
        }

        /// <summary>
        /// ChallengePanel calls this on both frames at every tab change.
        /// </summary>
        public void ShowTab(ChallengeTabType tabType)
        {
            this.TabButtonAchievement.SetSelected(tabType == ChallengeTabType.Achievement);
            this.TabButtonStatistics.SetSelected(tabType == ChallengeTabType.Statistics);
        }

        public Action OnCloseClicked { get; set; }
        public Action<ChallengeTabType> OnTabSelected { get; set; }
    }
}
