/*
 * Paints the attached UIWidget with a color from a DeckTheme, either from the equipped theme
 * whenever the component is enabled or from any theme through ForceApply. Awake runs Init, which
 * caches the widget and decides whether a label's effect color is painted as well. ForceApply
 * relies on that cached state, so Init must have found a widget first.
 */
using UnityEngine;

namespace Solitaire
{
    public class ColorTagger : MonoBehaviour
    {
        [HideInInspector]
        public UIWidget Widget;
        public int ColorIndex;
        [HideInInspector]
        public ColorTag ColorTag;
        public bool IgnoreAlpha;                        // 색상 적용시에만 유효함. (다른 용도로 개별 할당한 컴포넌트에 한함)
        public bool LabelApplyEffectColor;              // UILabel 일시 Effect Color 에 반영

        private void Awake()
        {
            Init();
        }

        public void Init()
        {
            if (Widget != null)
            {
                return;
            }

            Widget = GetComponent<UIWidget>();
            if (Widget == null)
            {
                Debug.LogError("no widget: " + name);
                enabled = false;
                return;
            }

            // This replaces any inspector value and is true exactly when the widget is a UILabel.
            // It is not reached when Widget was already assigned, because of the early return
            // above.
            LabelApplyEffectColor = Widget as UILabel != null;
        }

        private void OnEnable()
        {
            ForceApply(DeckThemeDB.Equipped);
        }

        public void ForceApply(DeckTheme theme)
        {
            var color = GetColor(theme);

            if (IgnoreAlpha)
            {
                Widget.SetRGB(color);
            }
            else
            {
                Widget.color = color;
            }

            if (LabelApplyEffectColor)
            {
                ((UILabel)Widget).effectColor = color;
            }
        }

        private Color GetColor(DeckTheme theme)
        {
            // A nonzero ColorIndex takes priority over ColorTag. For example, ColorIndex 3 reads
            // theme.Get(3) whatever the tag holds, and only 0 falls back to the tag.
            return ColorIndex == 0 ? theme.Get(ColorTag) : theme.Get(ColorIndex);
        }
    }
}
