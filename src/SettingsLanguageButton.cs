/*
 * Shows the current language's display name on the settings button and refreshes it every time the
 * button is enabled.
 */
using UnityEngine;

namespace Solitaire {
    public class SettingsLanguageButton : MonoBehaviour {
        public UI2DSprite BG;
        public UILabel Label;

        void OnEnable() {
            SetLabel ();
        }

        public void SetLabel() {
            var lang = MyLang.Get ();
            Label.text = LangMeta.GetName (lang);
        }
    }
}
