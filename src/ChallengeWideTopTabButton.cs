/*
 * Top tab button for the wide layout. A click on its background raises OnClick. SetSelected paints
 * the background with the panel color when selected and the tab background color when not, and it
 * drops the icon and label to half alpha when unselected.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    public class ChallengeWideTopTabButton : MonoBehaviour
    {
        public UI2DSprite BG;
        public UI2DSprite Icon;
        public UILabel Desc;

        public UI2DSprite ShadowL;
        public UI2DSprite ShadowR;
        public UI2DSprite ShadowD;

        public Action OnClick;

        /// <summary>
        /// Null until the first SetSelected, so the first call always paints.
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
            DeckThemeHelper.Apply(theme, this.BG, select ? ColorTag.ChallengeTopTabPanel : ColorTag.ChallengeTopTabBG);
            this.Icon.alpha = select ? 1f : 0.5f;
            this.Desc.alpha = select ? 1f : 0.5f;
            // Each shadow is optional; the side shadows show when selected and the bottom shadow
            // shows when not.
            if (this.ShadowL != null)
            {
                this.ShadowL.SetGOActive(select);
            }

            if (this.ShadowR != null)
            {
                this.ShadowR.SetGOActive(select);
            }

            if (this.ShadowD != null)
            {
                this.ShadowD.SetGOActive(!select);
            }
        }
    }
}
