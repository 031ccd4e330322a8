/*
 * Holds the widgets of one statistics row. RefreshDark toggles the dark background and colours
 * both side bars from the theme on dark rows, or with a 10%-alpha black on light rows.
 */
using UnityEngine;

namespace Solitaire
{
	// UI/
	public class StatUIRow : MonoBehaviour
	{
		public UI2DSprite BG;
		public GameObject BGDark;
		public UI2DSprite BarLeft;
		public UI2DSprite BarRight;
		public UILabel Title;
		public UILabel OneCard;
		public UILabel ThreeCard;

		public void RefreshDark(bool enabled, DeckTheme theme)
		{
			BGDark.SetActive(enabled);

			if (enabled)
			{
				SetBarColor (theme.Get (ColorTag.StatsTableBG));
			}
			else
			{
				SetBarColor (new Color (0, 0, 0, 0.1f));
			}
		}

		void SetBarColor(Color color)
		{
			BarLeft.color = color;
			BarRight.color = color;
		}
	}
}
