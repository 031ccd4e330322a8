/*
 * Drives the deck detail screen. The cover flow chooses a deck, and Show fills in the title, use
 * button, complete badges, per-deck custom content, item table and theme for it. Start-deck setup,
 * scroll-driven cover changes and gallery frame changes all lead into Show, which ignores a repeat
 * of the deck already shown. Aspect changes move the item table between its tall and wide parents
 * and relayout the cover flow, and the back key and both close buttons go to the collection scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Solitaire;

namespace Solitaire {
public class DeckDetailMain : ScreenAspectHandler {

	// 런타임 동안 덱을 확인했는지 저장한다
	static public DeckId StartDeckId = DeckId.Default;

	public UILabel[]             Titles;
	public UI2DSprite            CloseButtonTall;
	public UI2DSprite            CloseButtonWide;
	public UIWidget[]            CompleteBadges;
	public DeckUseButton         UseButton;

	// @attention: _main.cs를 따로 분리하지 않았기 때문에 이쪽에도 기능(?)을 추가해야한다.
	//             (커버플로의 member을 public에 추가했음)

	public DeckCoverFlow         CoverFlow;
	public DeckItemTable         ItemTable;
	public Transform             ItemTableParentTall;
	public Transform             ItemTableParentWide;

	// ------------------------------- private -------------------------------

	private DeckDetailTheme                   _lastAppliedTheme;
	private DeckId                            _showingDeck;
	private readonly Dictionary<DeckId, GameObject>    _customContents     = new Dictionary<DeckId, GameObject>(6);
	
	// ------------------------- methods - unity -------------------------

	void Awake() {
		// A default-valued id is replaced by DeckId.Default before the cover flow uses it.
		if (StartDeckId == default(DeckId)) {
			StartDeckId = DeckId.Default;
		}
		// Init runs before Show so CurrentCover exists when a custom theme's Apply reads
		// main.CoverFlow.CurrentCover.
		CoverFlow.Init(StartDeckId);

		Show(StartDeckId);

		// @Hack: 첫 OnScreenAspectChange에서 커버 플로우 스크롤이 초기화되서
		// 첫 커버로 돌아간다. 스톱. 그래서 그 이벤트 기록해뒀다가 이 시점에 처리
		ChangeScreenAspect(ScreenAspectHandler.Cur);
	}

	protected override void Start() {
		base.Start();
		
		// cover
		CoverFlow.OnCoverChangeByScroll = cover => {
			Show(cover.DeckToShow);
		};
		CoverFlow.OnScreenAspectChange(ScreenAspectHandler.Cur);

		// touch
		CoverFlow.TouchArea.SetOnClick(OnClickCoverFlowArea);

		// close
		CloseButtonTall.SetOnClick(OnClickClose);
		CloseButtonWide.SetOnClick(OnClickClose);

		DOTweenCustom.Bounce(UseButton.transform, 0.2f, 0.3f);
	}

	// Android 'Back Key'
	protected override void OnEnable() {
		base.OnEnable();
		BackKeyBinder.Push(this, OnClickClose);
		// Subscribed here and removed in OnDisable so the static event keeps no handler from a
		// disabled screen.
		GalleryPopup.OnChangeFrame += OnChangeGalleryFrame;
	}

	void OnDisable() {
		BackKeyBinder.Erase(this);
		GalleryPopup.OnChangeFrame -= OnChangeGalleryFrame;
	}

	void ApplyTheme(DeckId deckId) {
		// 베이스 테마 로드
		var theme = R.DeckDetail.Theme.Load(deckId);

		// 현재 테마가 이미 적용돼있으면 ... 리턴
		if (theme == _lastAppliedTheme) {
			return;
		}
		_lastAppliedTheme = theme;
		theme.Apply(this, UICamera.mainCamera);

		// 아이템 컬럼 수정
		ItemTable.UseColumn4ForWide = (deckId == DeckId.Space);
		ItemTable.RepositionGrid(ScreenAspectHandler.Cur);
	}


	void ShowCustomContent(DeckId deckId) {

		foreach (var pair in _customContents) {
			// Only the current deck's content stays active; the others are hidden, not destroyed.
			pair.Value.SetActive(deckId == pair.Key);
		}

		// 새로 만들어야하나?
		bool createNew = 
			R.DeckDetail.Content.Exists(deckId)  &&
			_customContents.ContainsKey(deckId) == false;
		// Each deck's content is instantiated once and cached; a null instance is not cached, so
		// it is tried again on the next Show.
		if (createNew) {
			var go = R.DeckDetail.Content.Instantiate(deckId);
			if (go != null) {
				// Parented to this object's parent so it sits beside the screen rather than inside
				// it.
				go.transform.SetParent(transform.parent, worldPositionStays:false);
				_customContents[deckId] = go;
			}
		}
	}

	// ------------------------- methods -------------------------

	protected override void OnScreenAspectChange(ScreenAspect aspect) {
		ItemTableReposition(aspect);

		CoverFlow.OnScreenAspectChange(aspect);
	}


	// 세팅
	void Show(DeckId deckId) {

		// 이미 지금 상태인 경우에 다시 설정하지 말자
		if (_showingDeck == deckId) {
			// Logged and skipped so none of the setup below runs twice for the same deck.
			Debug.LogError("already showing: " + deckId.Serialize());
			return;
		}
		_showingDeck = deckId;


		//
		SetTitle(deckId);
		SetButton(deckId);
		SetCompleteBadge(deckId);

		// Space: 스페치 패치 전까진 별도 컨텐츠 보여줌
		ShowCustomContent(deckId);

		// 커맹 트는 준비중은 아이템을 배치하지 않는다
		if (DeckDetailHelper.CanShowItems(deckId)) {
			// The table is hidden for coming-soon decks and for Space while the player does not
			// own it.
			DeckData deckData = DeckDB.Find(deckId);
			ItemTable.Set(deckData, OnClickItem);
			ItemTable.SetGOActive(true);

		} else {
			ItemTable.SetGOActive(false);
		}

		// 구매 버튼
		UseButton.SetGOActive(DeckDetailHelper.CanShowUseButton(deckId));

		// 테마
		ApplyTheme(deckId);

		// New marker
		MyNewMarkers.Deck.Delete(deckId);
	}


	public void ItemTableReposition(ScreenAspect aspect) {
		Transform destParent = aspect.IsTall() ? ItemTableParentTall : ItemTableParentWide;
		Transform srcParent = ItemTable.transform.parent;
		// no need changing parent transform
		if (destParent == srcParent) {
			// Returns without a relayout when the table is already under the right parent.
			return;
		}
		// changing parent transform required
		ItemTable.transform.SetParent(destParent, worldPositionStays:false);
		// Reparenting keeps local values, so the local position is zeroed and the grid is laid out
		// for the new aspect.
		ItemTable.transform.SetLocalPos0();

		// relayout
		ItemTable.RepositionGrid(aspect);
	}

	void SetButton(DeckId deckId) {
		// The three branches match DeckUseButton's states: an equipped deck plays, an owned deck
		// is equipped and then plays, and an unowned deck opens the purchase detail popup.
		if (UserEquip.IsNow(deckId)) {
			SetUseButtonType(DeckUseButton.State.InUse);
			UseButton.OnClickInUse = SceneLoader.LoadGame;  // 게임 씬으로.

		} else if (MyDeck.HasDeck(deckId)) {
			SetUseButtonType(DeckUseButton.State.Use);
			UseButton.OnClickUse = () => {
				UserEquip.SetDeck(deckId);
				SceneLoader.LoadGame();  // 게임 씬으로. 
			};
		} else {
			SetUseButtonType(DeckUseButton.State.Undiscovered);
			// Looked up now and captured by the lambda, so the popup shows the deck that was
			// current when the button was set.
			var deckData = DeckDB.Find(deckId);
			UseButton.OnClickUndiscovered = () => {
				OpenDetailPopup(deckData);
			};
		}
	}

	void OpenDetailPopup(DeckData deckData) {
		DeckDetailPopup.Open(deckData, OnClickBuyNowDeck);
	}

	void OpenDetailPopup(DeckItemData deckItemData) {
		DeckDetailPopup.Open(deckItemData, OnClickBuyNowItem);
	}

	void OpenStoryPopup(DeckItemKey itemToShow) {
		DeckStoryPopup popup = R.UI.InstantiateDeckStoryPopup();
		popup.transform.SetParent(transform.parent, worldPositionStays:false);
		popup.Show(itemToShow);		
	}

	void SetCompleteBadge(DeckId deckId) {
		bool isCompleted = MyDeckHelper.IsCompleted(deckId);
		foreach (var badge in CompleteBadges) {
			badge.SetGOActive(isCompleted);
		}
	}

	string GetTitleText(DeckId deckId) {
		// 준비중 말고, 실제 덱이면...
		if (deckId != DeckId.Invalid) {
			return DeckText.DeckName(deckId);
		}

		// 준비중
		if (ServerApi.Check.HasUpdate) {
			return GameText.Get("deckdetail_newupdate_title");
		} else {
			return GameText.Get("deckdetail_comingsoon_title");
		}
	}

	void SetTitle(DeckId deckId) {
		bool needUpdate = deckId.IsComingSoon() && ServerApi.Check.HasUpdate;

		// Orange marks a coming-soon cover with an update available; every other title uses the
		// cream default.
		Color color = needUpdate ? new Color(r:1f, g:0.69f, b:0) : new Color(r:0.96f, g:0.94f, b:0.87f);
		string text = GetTitleText(deckId);
		foreach (var item in Titles) {
			// color
			item.color = color;
			// text
			item.text = text;
		}
	}

	void SetUseButtonType(DeckUseButton.State type) {
		UseButton.SetType(type);
	}

	//
	//  클릭 이벤트
	//
	public void OnClickClose() {
		SceneLoader.LoadCollection();
	}

	public void OnClickItem(DeckItemData data) {
		// Owned story items open their story; unowned ones and every other type open the
		// detail/purchase popup.
		if (data.Type == DeckItemType.Story) {
			if (MyDeck.HasItem(data)) {
				OpenStoryPopup(data.Key);

			} else {
				OpenDetailPopup(data);
			}
		} else {
			OpenDetailPopup(data);
		}
	}

	public void OnClickCoverFlowArea() {
		DeckId deckId = CoverFlow.CurrentCover.DeckToShow;
		DeckData deckData = DeckDB.Find(deckId);
		// No popup opens when DeckDB has no data for the current cover's deck.
		if (deckData == null) {
			return;
		}
		OpenDetailPopup(deckData);
	}

	public void OnClickBuyNowDeck(DeckId deck) {
		DeckIAPWithUI.BuyDeck(deck);
	}

	public void OnClickBuyNowItem(DeckItemData data) {
		DeckIAPWithUI.BuyItem(data);
	}

	// ------------------------- callbacks -------------------------

	private void OnChangeGalleryFrame(GalleryFrameKey frameKey) {
		// Skips a deck already shown, which also avoids Show's repeat error. Otherwise it scrolls
		// first so CurrentCover matches before Show applies the theme.
		if (_showingDeck == frameKey.DeckId) {
			return;
		}
		CoverFlow.ShowAndSetScrollTo(frameKey.DeckId);
		Show(frameKey.DeckId);
	}

}

}
