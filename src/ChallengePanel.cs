/*
 * Hosts the challenge screen, which has tall and wide frames over an achievement tab and a
 * statistics tab. Awake opens the achievement tab, and Start themes the camera and subscribes to
 * both frames' tab and close events. Close clicks and the back key both load the game scene.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Solitaire
{
    public class ChallengePanel : MonoBehaviour
    {
        public Camera Camera;
        public ChallengeTallFrame TallFrame;
        public ChallengeWideFrame WideFrame;
        public AchievementTab AchievementTab;
        public StatTab StatTab;

        private void Awake()
        {
            this.ShowTab(ChallengeTabType.Achievement);
        }

        private void Start()
        {
            var theme = DeckThemeDB.Equipped;
            DeckThemeHelper.Apply(theme, this.Camera);
            
            BindFrameCallbacks(this.TallFrame);
            BindFrameCallbacks(this.WideFrame);
        }

        private void OnEnable()
        {
            BackKeyBinder.Push(this, this.Close);
        }

        private void OnDisable()
        {
            BackKeyBinder.Erase(this);
        }

        private void BindFrameCallbacks(IChallengeFrame frame)
        {
            // Both frames get the same handlers, so either layout can switch tabs and keep the
            // other in sync.
            frame.OnTabSelected += this.ShowTab;
            frame.OnCloseClicked += this.Close;
        }

        private void ShowTab(ChallengeTabType tabType)
        {
            this.TallFrame.ShowTab(tabType);
            this.WideFrame.ShowTab(tabType);

            // Only the content matching the chosen tab stays active.
            this.AchievementTab.SetGOActive(tabType == ChallengeTabType.Achievement);
            this.StatTab.SetGOActive(tabType == ChallengeTabType.Statistics);
        }

        private void Close()
        {
            SceneLoader.LoadGame();
        }
    }
}
