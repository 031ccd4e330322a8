/*
 * A popup with three orientation choices, the current one shown as selected. Open instantiates it
 * under the UI root, stores the change callback and scales it in, unaffected by time scale.
 * Choosing a different orientation saves it, applies it to the screen, updates the selected look
 * and then runs the callback. The close button or the touch blocker destroys the popup.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace Solitaire {
    public class SettingsOrientationPopup : MonoBehaviour {
        public Transform Container;
        public UIWidget LandscapeButton;
        public UIWidget PortraitButton;
        public UIWidget AutoButton;
        public UIWidget TouchBlocker;
        public UIWidget CloseButton;

        /// <summary>
        /// This is set only by Open and called after each real change; CheckAndCall is used when it
        /// runs.
        /// </summary>
        Action ChangeCallback;

        public static SettingsOrientationPopup Open(Action changeCallback) {
            var popup = R.UI.InstantiateOrientationPopup ();
            var uiRoot = UIRoot.cur;
            popup.transform.SetParent (uiRoot.transform, false);
            popup.ChangeCallback = changeCallback;

            DOTweenCustom.AppearScale (popup.Container, 0.3f).SetUpdate (true);
            return popup;
        }

        void Start() {
            LandscapeButton.SetOnClick (() => {
                ChangeOrientation (UserOrient.Landscape);
            });

            PortraitButton.SetOnClick (() => {
                ChangeOrientation (UserOrient.Portrait);
            });

            AutoButton.SetOnClick (() => {
                ChangeOrientation (UserOrient.Auto);
            });

            CloseButton.SetOnClick (OnClickClose);
            TouchBlocker.SetOnClick (OnClickClose);

            Refresh (UserSettings.Orientation);
        }

        void ChangeOrientation(UserOrient orient) {
            // Choosing the orientation already saved does nothing, so the screen is not reapplied
            // and the callback does not fire.
            if (orient == UserSettings.Orientation) {
                return;
            }

            // The new value is saved before applying and refreshing, so by the time the callback
            // runs the setting already holds the new value.
            UserSettings.Orientation.Set (orient);
            ScreenOrientationManager.Apply (orient);
            Refresh (orient);

            ChangeCallback.CheckAndCall ();
        }

        /// <summary>
        /// Exactly one of the three buttons gets the selected look.
        /// </summary>
        void Refresh(UserOrient orient) {
            RefreshButton (LandscapeButton, orient == UserOrient.Landscape);
            RefreshButton (PortraitButton, orient == UserOrient.Portrait);
            RefreshButton (AutoButton, orient == UserOrient.Auto);
        }

        void RefreshButton(UIWidget btn, bool selected) {
            var theme = btn.GetComponent<SettingsToggleThemeApplier> ();
            theme.Refresh (selected);
        }

        void OnClickClose() {
            Destroy (gameObject);
        }
    }
}
