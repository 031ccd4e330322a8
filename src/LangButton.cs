/*
 * Sets a language button's caption and switches its toggle theme between the selected and
 * unselected look.
 */
using UnityEngine;

namespace Solitaire {
    public class LangButton : MonoBehaviour {
        public UILabel Label;

        public void Init(string text, bool selected) {
            Label.text = text;
            var theme = GetComponent<SettingsToggleThemeApplier> ();
            theme.Refresh (selected);
        }
    }
}
