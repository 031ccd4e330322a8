/*
 * Shows the saved orientation setting on a settings button. It sets a localized caption and places
 * the matching icon on both sides. SetType reads the current setting each time it is called, and
 * Awake calls it once.
 */
using UnityEngine;

namespace Solitaire {
    public class SettingsOrientationButton : MonoBehaviour {
        public UIWidget BG;
        public UILabel Label;
        public UI2DSprite LeftIcon;
        public UI2DSprite RightIcon;
        public Sprite SpriteAuto;
        public Sprite SpriteLandscape;
        public Sprite SpritePortrait;

        void Awake() {
            SetType ();
        }

        Sprite GetSpriteForOrient(UserOrient orient) {
            switch (orient) {
            case UserOrient.Auto:
                return SpriteAuto;
            case UserOrient.Landscape:
                return SpriteLandscape;
            case UserOrient.Portrait:
                return SpritePortrait;
            // An unrecognized value gives a null sprite here and a null text key below.
            default:
                return null;
            }
        }

        string GetTextKeyForOrient(UserOrient orient) {
            switch (orient) {
            case UserOrient.Auto:
                return "settings_toggle_orient_auto";
            case UserOrient.Landscape:
                return "settings_toggle_orient_landscape";
            case UserOrient.Portrait:
                return "settings_toggle_orient_portrait";
            default:
                return null;
            }
        }

        public void SetType() {
            var orient = UserSettings.Orientation.Get ();
            Label.text = GameText.Get (GetTextKeyForOrient(orient));

            var sprite = GetSpriteForOrient (orient);
            LeftIcon.sprite2D = sprite;
            // MakePixelPerfect resizes each icon to the native size of its new sprite.
            LeftIcon.MakePixelPerfect ();

            RightIcon.sprite2D = sprite;
            RightIcon.MakePixelPerfect ();
        }
    }
}
