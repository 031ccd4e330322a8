/*
 * Fills the item popup's top area with the item name and with an icon and frame sprite, both
 * loaded from the UI atlas of the item's deck.
 */
using UnityEngine;

namespace Solitaire
{
	// 덱아이템을 눌렀을 때 팝업의 맨 위 영역
	public class DeckDetailPopupItemTopbar : MonoBehaviour
	{
		public UILabel Title;

		public UI2DSprite Icon;

		public UI2DSprite Frame;

		public void Show(DeckItemData data)
		{
			this.Title.text = DeckText.ItemName(data.Id);
			R.Deck.UIAtlasLoader atlasLoader = R.DeckLoad.UIAtlas(data.DeckId);
			this.Icon.sprite2D = atlasLoader.GetItemIcon(data.SpriteName);
			this.Frame.sprite2D = atlasLoader.GetItemFrame();
		}
	}
}
