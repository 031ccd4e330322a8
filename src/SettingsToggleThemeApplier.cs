/*
 * Colours one half of a settings toggle from a deck theme, using the equipped deck when none is
 * passed. Separate colour tags cover the selected and deselected states.
 */
using UnityEngine;

namespace Solitaire
{
	public class SettingsToggleThemeApplier : MonoBehaviour
	{
		public UI2DSprite BG;
		public UILabel Label;
		public GameObject Highlight;
		public UI2DSprite Shadow; // optional
		public UI2DSprite IconBG;
		public UI2DSprite Icon;
		public UI2DSprite IconX; // optional

		public void Refresh(bool selected, DeckTheme theme = null)
		{
			if (theme == null)
			{
				theme = DeckThemeDB.Equipped;
			}

			// The shadow shows only on the selected side.
			if (Shadow != null)
			{
				Shadow.SetGOActive(selected);
			}

			// The highlight is the inverse: it is visible only while this side is not selected.
			Highlight.SetActive(!selected);

			if (selected)
			{
				theme.Apply(BG, ColorTag.SettingsToggleSelectedBG);
				theme.Apply(Label, ColorTag.SettingsToggleSelectedContent);
				theme.Apply(IconBG, ColorTag.SettingsToggleSelectedBG);
				theme.Apply(Icon, ColorTag.SettingsToggleSelectedContent);
				theme.Apply(Shadow, ColorTag.SettingsToggleSelectedShadow);
				if (IconX != null)
				{
					theme.Apply (IconX, ColorTag.SettingsToggleSelectedIconX);
				}
			}
			else
			{
				theme.Apply(BG, ColorTag.SettingsToggleDeselectedBG);
				theme.Apply(Label, ColorTag.SettingsToggleDeselectedContent);
				theme.Apply(IconBG, ColorTag.SettingsToggleDeselectedBG);
				theme.Apply(Icon, ColorTag.SettingsToggleDeselectedContent);
				if (IconX != null)
				{
					theme.Apply (IconX, ColorTag.SettingsToggleDeselectedIconX);
				}
			}
		}
	}
}
