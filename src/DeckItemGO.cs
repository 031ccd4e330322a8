using UnityEngine;

namespace Solitaire {

/// <summary>
/// One cell of the item table: icon, frame, lock info and new badge.
/// </summary>
public class DeckItemGO : MonoBehaviour {

	public UI2DSprite  Icon;                   // 아이콘
	public UI2DSprite  Frame;                  // 프레임
	public GameObject  Info;                   // 상태(잠김, 플레이 에이블 체크마크, 다이아몬드 조각, ...) 표시
	public GameObject  NewBadge;               // 뉴 마아크
	public UIDragScrollView DragScrollView;    // ScrollView와 연동

	// ------------------------------- private -------------------------------

	private Sprite _lockFrame;
	private bool   _wasOwned    = true;  // 초기화는 별도로 하지 않고 프레임 변경 로직 안타도록, 그리고 첫번째로 notowned되는 것에 영향을 안 미치기 위해 true로 설정	

	// ------------------------------------ 로직 ------------------------------------

	public void Show(DeckItemData data, bool isOwned) {
		var atlasLoader = R.DeckLoad.UIAtlas(data.DeckId);

		Icon.sprite2D = atlasLoader.GetItemIcon(data.SpriteName);

		// Must run before the frame is set, so _wasOwned is current for a later SetLockFrame.
		SetIsOwned(isOwned: isOwned, deckId: data.DeckId);
		Frame.sprite2D = isOwned ? atlasLoader.GetItemFrame() : _lockFrame;

		// new badge
		bool showNewBadge = MyNewMarkers.Item.Check(data);
		NewBadge.SetActive(showNewBadge);
	}

	public void SetLockFrame(Sprite sprite) {
		_lockFrame = sprite;
		// Owned items keep their atlas frame, and only locked items switch right away.
		if (_wasOwned == false) {
			Frame.sprite2D = _lockFrame;
		}
	}

	void SetIsOwned(bool isOwned, DeckId deckId) {
		_wasOwned = isOwned;
		if (isOwned) {
			Icon.material = null;
			Icon.alpha = 1f;

		} else {
			// Unowned icons are tinted and dimmed to 0.7 alpha. Space uses the violet material and
			// other decks use sepia.
			Icon.material = LoadMaterialForNotOwned(deckId);
			Icon.alpha = 0.7f;
		}
		
		Info.SetActive(!isOwned);
	}

	private static Material LoadMaterialForNotOwned(DeckId deckId) {
		if (deckId == DeckId.Space) {
			return R.Materials.LoadSpaceViolet();
		} else {
			return R.Materials.LoadSepia();
		}
	}
}

}
