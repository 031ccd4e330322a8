/*
 * Tab button for the tall layout. A click on its background raises OnClick, and SetSelected
 * recolors the background, icon and label from the equipped theme's selected or unselected tags.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    public class ChallengeTallBottomTabButton : MonoBehaviour
    {
        public UI2DSprite BG;
        public UI2DSprite Icon;
        public UILabel Desc;

        public Action OnClick;

        /// <summary>
        /// Null until the first SetSelected, so the first call always paints; later calls with the
        /// same value return early.
        /// </summary>
        private bool? _isSelected;

        private void Start()
        {
            this.BG.AddOnClick(() => { this.OnClick.CheckAndCall(); });
        }

        public void SetSelected(bool select)
        {
            if (this._isSelected == select && this._isSelected != null)
            {
                return;
            }

            this._isSelected = select;

            var theme = DeckThemeDB.Equipped;
            var colorBG = select ? ColorTag.ChallengeTallTabBGSelected : ColorTag.ChallengeTallTabBGUnselected;
            var colorFG = select ? ColorTag.ChallengeTallTabFGSelected : ColorTag.ChallengeTallTabFGUnselected;
            
            DeckThemeHelper.Apply(theme, this.BG, colorBG);
            DeckThemeHelper.Apply(theme, this.Icon, colorFG);
            DeckThemeHelper.Apply(theme, this.Desc, colorFG);
        }
    }
}
