using Solitaire;
using UnityEngine;

namespace Solitaire {
// 데코 아이템 화면의 맨 마지막 플레이스 홀더(갤러리)
// (DeckDetailMain의 기존 코드에서 최대한 덜 건드리기 위한 건.. 내 게으름..

public class DeckItemGallery : MonoBehaviour {
	public GameObject NewMark;

	private DeckId _deckToShow = DeckId.Invalid;

	void Start() {
		var widget = this.FindWidget();
		widget.SetOnClick(OnClickItem);
	}

	public void SetDeckToShow(DeckId deckToShow) {
		_deckToShow = deckToShow;
		var showNewMark = MyNewMarkers.GalleryUnlock.Check(deckToShow);

		// The new mark is left unchanged while the gallery popup is open and is cleared on click.
		if (GalleryPopup.IsShowing == false) {
			NewMark.SetActive(showNewMark);
		}
	}

	public void OnClickItem() {
		GalleryPopup.Open(_deckToShow);
		NewMark.SetActive(false);
	}
}

}
