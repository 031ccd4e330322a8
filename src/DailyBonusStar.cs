/*
 * Switches one star slot between two states. Filled has a white tint and its label hidden. Empty
 * is tinted with the equipped deck theme's colour and shows its label.
 */
using UnityEngine;

namespace Solitaire
{
    public class DailyBonusStar : MonoBehaviour
    {
        [SerializeField] public UI2DSprite Icon;
        [SerializeField] public UILabel Label;

        public void ShowStar(Sprite icon)
        {
            Icon.sprite2D = icon;
            Icon.color = Color.white;
            Label.SetGOActive(false);
        }

        public void HideStar(Sprite icon)
        {
            Icon.sprite2D     = icon;
            Icon.color        = DeckThemeDB.Equipped.Get(DeckThemeDB.ButtonIndex.NGUIColor);
            Label.SetGOActive(true);
        }
    }
}
