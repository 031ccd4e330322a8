/*
 * Lays out a fixed pool of 11 item slots plus a trailing gallery slot in a centered grid worked
 * out by DeckItemTableLayout instead of UIGrid. Set fills the slots with a deck's collectable
 * items, hides the unused ones and places the gallery after the last shown item.
 * RepositionGrid(aspect) picks the columns, cell size and y offset, and moves every slot when
 * these change.
 */
using System;
using UnityEngine;

namespace Solitaire {
public struct DeckItemTableLayout {
	private int _column;
	private int _size;
	private int _offsetY;

	public bool IsInited() {
		// A zero column count means Reset has never run, since the struct starts zeroed.
		return _column != 0;
	}

	public bool Reset(int column, int size, int offsetY) {

		// 변화 없으면 게스
		if (_column == column && _size == size && _offsetY == offsetY) {
			// Returns false when nothing changed so callers can skip the relayout.
			return false;
		}

		// 리셋
		_column = column;
		_size = size;
		_offsetY = offsetY;
		return true;
	}

	public void Set(Transform t, int i) {
		int x = i % _column;
		int y = i / _column;
		
		// Columns are centered on x = 0 and rows go down from offsetY. With 4 columns of size 130,
		// index 5 is column 1, row 1, giving x = (1 - 1.5) * 130 = -65 and y = -1.5 * 130 = -195.
		float posX = ((x - (_column - 1) / 2f) * _size);
		float posY = - (y + 0.5f) * _size + _offsetY;
		t.SetLocalPosXY(posX, posY);
	}
}

// RepositionGrid를 안 쓰고
// 3좌우 4열을 고정으로 쓴 DeckItemGO 표 컨테이너
//
public class DeckItemTable : MonoBehaviour {
	public UIScrollView      ScrollView;
	public DeckItemGallery   GalleryItem;
	[NonSerialized] public bool UseColumn4ForWide;

	const int Size = 11;

	// generated programmaticaly
	private DeckItemGO[]         _items;
	private bool                 _inited;
	private DeckItemTableLayout  _layout;
	private int                  _lastItemCount;

	// ------------------------- methods - unity -------------------------

	void Awake() {
		Init();
	}

	// ------------------------- methods -------------------------

	void Init() {
		if (_inited) {
			return;
		}
		_inited = true;

		_items = new DeckItemGO[Size];
		for (int i = 0; i != _items.Length; i++) {
			// item
			var item = _items[i] = R.DeckUI.InstantiateItemGO();
			item.transform.SetParent(transform, worldPositionStays:false);
			// Each item passes its drags to the table's scroll view.
			item.DragScrollView.scrollView = ScrollView;
		}
	}

	public void Set(DeckData deckData, Action<DeckItemData> onClickItem) {
		Init();

		int currentItemCount = 0;
		foreach (DeckItemData data in deckData.EachCollectableItemInOrder()) {
			// At most Size (11) items are shown; skipped items do not take a slot.
			if (currentItemCount >= _items.Length) {
				break;
			}

			bool shouldHide = ShouldHide(data);
			if (shouldHide) {
				continue;
			}

			// show
			DeckItemGO item = _items[currentItemCount];
			item.Show(data, MyDeck.HasItem(data));

			// click
			DeckItemData dataTrap = data;
			var itemGO = item.gameObject;
			itemGO.SetOnClick(() => { onClickItem(dataTrap); });
			itemGO.SetActive(true);
			++currentItemCount;
		}
		for (int i = currentItemCount; i < _items.Length; i++) {
			_items[i].SetGOActive(false);
		}

		// gallery
		bool showGallery = GalleryPatch.IsDone && ((DeckId)deckData).CanShowGallery();
		GalleryItem.SetGOActive(showGallery);
		if (showGallery) {
			GalleryItem.SetDeckToShow(deckData);
			// Before the first RepositionGrid the layout has no columns; the gallery is then
			// placed when RepositionGrid runs, using _lastItemCount.
			if (_layout.IsInited()) {
				_layout.Set(GalleryItem.transform, currentItemCount);
			}
		}
		_lastItemCount = currentItemCount;
	}

	bool ShouldHide(DeckItemData deckItemData) {
		// Space::UFO
		return deckItemData.DeckId == DeckId.Space && deckItemData.Id == "space_anim_ufocrash";
	}

	public void SetLockFrame(Sprite sprite) {
		Init();
		foreach (var item in _items) {
			item.SetLockFrame(sprite);
		}
	}

	// 커웅~
	// ... ... 다른 코드가 UIGrid에 의존성을 가진 것 같은 느낌이 나는데??
	//         먼저 배치해본다
	void RepositionGrid(int column, int size, int offsetY) {
		// (쓸데없이 중복 처리 방지 코드)
		// func(A) -> func(A) -> 가 호출됐을 때, 2번째 호출은 리턴
		if (_layout.Reset(column, size, offsetY) == false) {
			return;
		}
		Init();

		// _items
		for (int i = 0; i != _items.Length; i++) {
			var t = _items[i].transform;
			_layout.Set(t, i);
		}
		// gallery
		if (GalleryItem.IsGOActiveSelf()) {
			_layout.Set(GalleryItem.transform, _lastItemCount);
		}
	}
	
	public void RepositionGrid(ScreenAspect aspect) {
		if (aspect.IsTall()) {
			// Tall uses 4 columns of 130. Wide uses 3 columns of 136, or 4 columns of 130 shifted
			// down 54 when UseColumn4ForWide is set for Space.
			RepositionGrid(4, 130, 0);
		} else {
			if (UseColumn4ForWide) {
				RepositionGrid(4, 130, -54);
			} else {
				RepositionGrid(3, 136, 0);
			}
		}
	}
}

}
