using UnityEngine;

namespace Solitaire
{
	// 기본덱을 눌렀을 때 팝업의 맨 위 영역
	public class DeckDetailPopupDeckTopbar : MonoBehaviour
	{
		public UI2DSprite Cover;
		public UILabel Title;

		/// <summary>
		/// The cover is the popup cover from that deck's UI atlas.
		/// </summary>
		public void Show(DeckId deck)
		{
			this.Title.text = DeckText.DeckName(deck);
			R.Deck.UIAtlasLoader atlasLoader = R.DeckLoad.UIAtlas(deck);
			this.Cover.sprite2D = atlasLoader.GetPopupCover();
		}
	}
}
