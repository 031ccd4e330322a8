/*
 * Creates, parents and removes in-game HUD elements under the UI root: tap prompts, hint messages,
 * the pause, result, auto-complete and settings panels, and a tutorial button. Pause, result and
 * settings panels come from pools in R and are pushed back on hide, while the tap prompts and the
 * auto-complete panel are instantiated and destroyed. Each kept reference is nulled on hide, so
 * the matching Show can create the element again. Awake caches the root transform that most panels
 * are parented to and shows the tutorial button once per user.
 */
using UnityEngine;
using System;

namespace Solitaire
{
    public class HUDManager : MonoBehaviour
    {
        public UIRoot Root;
        private Transform _rootTrans;
        public Camera Camera;

        // Label
        public HUDPanel HUDPanel;
        public UILabel PrefabHintMessage;

        // Panel
        private SettingsPanel _settingsPanel;
        /// <summary>
        /// Callback passed to ShowSettingsPanel; it runs once when the panel is hidden and is then
        /// cleared.
        /// </summary>
        private Action _onHideSettingsPanel; // for restore

        private TapToStart _tapToStart;
        private TapToSkipCeremony _tapToSkipCeremony;
        private InGameYesNoPanel _autoCompletePanel;

        private void Awake()
        {
            _rootTrans = Root.transform;

            // The saved flag is set right after the first showing, so later sessions skip the
            // button.
            if (!UserSettings.HasSeenTutorialButton)
            {
                ShowTutorialButton();
                UserSettings.HasSeenTutorialButton.Set(true);
            }
        }

        public void ShowTapToStart()
        {
            _tapToStart = R.HUD.InstantiateTapToStart();
            _tapToStart.FindPanel().AttachAndFill(HUDPanel.InGameArea.transform, 0);
        }

        public void HideTapToStart()
        {
            if (_tapToStart == null) return;

            _tapToStart.DestroyGO();
            _tapToStart = null;
        }

        public void ShowTapToSkipCeremony()
        {
            _tapToSkipCeremony = R.HUD.InstantiateTapToSkipCeremony();
            _tapToSkipCeremony.transform.SetParent(_rootTrans, false);
        }

        public void HideTapToSkipCeremony()
        {
            if (_tapToSkipCeremony == null) return;

            _tapToSkipCeremony.DestroyGO();
            _tapToSkipCeremony = null;
        }

        private void ShowHintMessage(string msg)
        {
            // Clears the earlier hint, found by the same name this method assigns below, before
            // the new one is created.
            ObjectHelper.Destroy("HintMessage");

            UILabel message = PrefabHintMessage.Instantiate();
            message.name = "HintMessage";
            message.transform.SetParent(HUDPanel.transform, false);
            message.text = msg;
            // Yellow text with a black outline, placed 40 units above the board's bottom at its
            // horizontal center.
            message.color = new Color32(0xFF, 0xFF, 0x00, 0xFF);
            message.effectColor = new Color32(0x00, 0x00, 0x00, 0xFF);
            message.transform.SetLocalPosXY(HUDPanel.BoardCenterX, HUDPanel.BoardBottomY + 40f);
        }

        /// <summary>
        /// cur is zero-based and shown one-based: cur 0 with total 3 fills {{Current}} with 1 and
        /// {{Total}} with 3.
        /// </summary>
        public void ShowHintMessage(int cur, int total)
        {
            var msg = GameText.Get("ingame_hint_move");
            msg = msg.Replace("{{Current}}", (cur + 1).ToString());
            msg = msg.Replace("{{Total}}", total.ToString());
            ShowHintMessage(msg);
        }

        public void ShowHintNoAvailableHint()
        {
            ShowHintMessage(GameText.Get("ingame_no_available_hint"));
        }

        public void ShowHintDisabled()
        {
            ShowHintMessage(GameText.Get("ingame_hint_disabled"));
        }

        public void ShowPauseLayer()
        {
            var pausePanel = R.HUD.PullPausePanel();
            pausePanel.transform.SetParent(_rootTrans, false);
            pausePanel.SetGOActive(true);
        }

        public void HidePauseLayer()
        {
            // Finds any active PausePanel in the scene rather than using a kept reference, and
            // returns it to the pool; when no panel is found, only a warning is logged.
            var pausePanel = FindObjectOfType<PausePanel>();
            if (pausePanel != null)
            {
                R.HUD.PushPausePanel(pausePanel);
            }
            else
            {
                Debug.LogWarning("no pause panel");
            }
        }

        public void ShowResultLayer(GameResult result)
        {
            var resultPanel = R.HUD.PullResultPanel();
            resultPanel.transform.SetParent(_rootTrans, false);
            var panel = resultPanel.FindPanel();
            panel.depth = UIConfig.InGameDepth.Result;
            resultPanel.SetGOActive(true);
            // The result panel is also told whether DeckGasha.CanBuyGashaWithCoin() holds before
            // its intro plays.
            resultPanel.Show(result, DeckGasha.CanBuyGashaWithCoin());
            resultPanel.PlayIntro();
        }

        public void ShowAutoCompleteLayer()
        {
            // At most one auto-complete panel exists; a second show is ignored until the panel is
            // hidden.
            if (_autoCompletePanel != null) return;

            _autoCompletePanel = R.HUD.InstantiateAutoCompletePanel();
            Transform trans = _autoCompletePanel.transform;
            trans.SetParent(_rootTrans, false);
        }

        public void HideAutoCompleteLayer()
        {
            if (_autoCompletePanel == null) return;

            _autoCompletePanel.DestroyGO();
            _autoCompletePanel = null;
        }

        public bool IsShowAutoCompleteLayer()
        {
            return (_autoCompletePanel != null);
        }

        public void ShowSettingsPanel(Action onHide)
        {
            // The panel is pulled and set up only when none is open; a repeat call just replaces
            // the hide callback.
            if (_settingsPanel == null)
            {
                _settingsPanel = R.UI.PullSettingsPanel();
                UIPanel panel = _settingsPanel.FindPanel();
                panel.transform.SetParent(_rootTrans, false);
                panel.depth = UIConfig.InGameDepth.Setting;
                panel.ResetAnchors();
                _settingsPanel.SetGOActive(true);
            }
            _onHideSettingsPanel = onHide;
        }

        /// <summary>
        /// Returns the panel to the pool, then runs and clears the callback, so the callback from
        /// each ShowSettingsPanel fires at most once.
        /// </summary>
        public void HideSettingsPanel()
        {
            R.UI.PushSettingsPanel(_settingsPanel);
            _settingsPanel = null;

            _onHideSettingsPanel.CheckAndCall();
            _onHideSettingsPanel = null;
        }

        public void ShowTutorialButton()
        {
            var button = R.HUD.InstantiateTutorialButton();
            var parent = HUDPanel.InGameArea.transform;
            button.transform.SetParent(parent, false);

            UIPanel panel = button.FindPanel();
            // Anchors the button's panel to the in-game area, so it follows that area's layout.
            panel.SetAnchor(parent);
        }
    }
}
