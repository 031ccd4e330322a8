/*
 * Builds a horizontal cover flow with one big cover per deck from DeckDB, plus a coming-soon cover
 * at the end. The covers are chained as a doubly linked left/right list and indexed by deck id.
 * Init creates the covers once and jumps to a requested deck. Afterwards, while the view is
 * dragged or springing, Update makes the cover nearest the panel center the CurrentCover and
 * reports it through OnCoverChangeByScroll. It also rescales every cover by its distance from
 * center and passes that distance to the listeners of the center cover and its two neighbors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Solitaire {


public class DeckCoverFlow : MonoBehaviour {

	// UIGrid의 Cell Size
	public const int CellWidthTall = 368;
	public const int CellWidthWide = 352;

	public UIPanel             Panel;
	public UIGrid              Grid;
	public UIScrollView        ScrollView;
	public UICenterOnChild     CenterOnChild;
	public UIWidget            TouchArea;
	public UI2DSprite          LeftArrow;
	public UI2DSprite          RightArrow;
	public UI2DSprite          LeftShadow;
	public UI2DSprite          RightShadow;

	/// <summary>
	/// Changed only through ChangeCurrentCover and null until the first cover is shown;
	/// OnScreenAspectChange does nothing while it is null.
	/// </summary>
	public DeckCoverBig        CurrentCover { get; private set; }

	// ------------------------------- private -------------------------------

	private Dictionary<DeckId, DeckCoverBig>  _dictCover = new Dictionary<DeckId, DeckCoverBig>(capacity:16);

	/// <summary>
	/// Guards Init so the covers are built only once, whether Awake or an outside Init call runs
	/// first.
	/// </summary>
	private bool  _inited;

	// ------------------------------- methods -------------------------------

	void Awake() {
		if (_inited == false) {
			Init(DeckDetailMain.StartDeckId);
		}
	}

	public void Init(DeckId deckId) {
		if (_inited == false) {
			_inited = true;

			MakeDeckCovers();

			// arrow
			LeftArrow .SetOnClick(() => { MoveLeft() ; });
			RightArrow.SetOnClick(() => { MoveRight(); });
		}

		// On later calls this only re-centers, and only when a different deck is asked for; an
		// unknown id falls back to the Default deck's cover through FindCover.
		if (CurrentCover == null || CurrentCover.DeckToShow != deckId) {
			var cover = FindCover(deckId);
			if (cover != null) {
				ShowAndSetScrollTo(cover);
			}
		}
	}

	DeckCoverBig FindCover(DeckId deckId) {
		DeckCoverBig cover;
		if (_dictCover.TryGetValue(deckId, out cover)) {
			return cover;
		} else {
			// Returns null if not even the Default deck has a cover.
			return _dictCover.GetOrDefault(DeckId.Default, null);
		}
	}

	/// <summary>
	/// True only while the user drags or while the SpringPanel that animates the scroll is enabled,
	/// so Update skips all work when the view is at rest.
	/// </summary>
	bool ShouldUpdate() {
		// 움직이는 중일 때만 리얼타임 업데이트
		// (배경색 변화처럼 덱 변화에 따라 바뀌는 타이밍이 있는 것은 상관없음)
		if (ScrollView.isDragging) {
			return true;
		}

		var springPanel = ScrollView.GetComponent<SpringPanel>();
		return (springPanel != null) && springPanel.enabled;
	}

	void Update() {
		if (ShouldUpdate() == false) {
			return;
		}


		// 현재 커버 체크
		var coverOnCenter = GetCoverOnCenter();
		// The callback fires only when the nearest cover changes, not on every frame of scrolling.
		if (CurrentCover != coverOnCenter) {
			ChangeCurrentCover(coverOnCenter);
			OnCoverChangeByScroll.CheckAndCall(CurrentCover);
		}


		// 스케일 -----------------
		ResetAllScale();


		// OnScrollWhileDisplaying (Flow effect) -----------------
		InvokeScrollWhileDisplayingLeftAndRightAlso(coverOnCenter);
	}

	public Action<DeckCoverBig>  OnCoverChangeByScroll;

	void InvokeScrollWhileDisplayingLeftAndRightAlso(DeckCoverBig cover) {

		// 기준 위치
		float center = CalculateCenterX();

		// 현재 display시 동작 호출
		InvokeScrollWhileDisplaying(cover, center);

		// 좌우도
		InvokeScrollWhileDisplaying(cover.LeftCover,  center);
		// Neighbors are updated too because they stay partly visible beside the center cover; a
		// missing neighbor is skipped.
		InvokeScrollWhileDisplaying(cover.RightCover, center);
	}

	void InvokeScrollWhileDisplaying(DeckCoverBig cover, float center) {
		if (cover == null) {
			return;
		}

		var listener = cover.CoverFlowEventListner;
		if (listener == null) {
			return;
		}

		// <중심>로부터 <cover>가 떨어진 거리(dist) 측정
		float dist = CalculateDistFromCenter(cover, center);

		listener.OnScrollWhileDisplaying(dist);
	}

	void ChangeCurrentCover(DeckCoverBig cover) {
		if (CurrentCover == cover) {
			return;
		}

		// 변화 시
		// 이전 커버 꺼짐
		if (CurrentCover != null) {
			CurrentCover.HideBling();
		}

		// 손봄
		CurrentCover = cover;
		CurrentCover.ShowBling();

		// 본인 코버 보이기
		CurrentCover.Show();

		// 좌우도
		bool hasLeft  = (cover.LeftCover  != null);
		bool hasRight = (cover.RightCover != null);

		if (hasLeft) {
			CurrentCover.LeftCover.Show();
		}
		if (hasRight) {
			CurrentCover.RightCover.Show();
		}

		// Each arrow is shown only when a neighbor exists on that side, so the arrow clicks that
		// call MoveLeft and MoveRight have a target.
		LeftArrow .SetGOActive(hasLeft);
		RightArrow.SetGOActive(hasRight);
	}


	void LinkCoverLeftAndRight(DeckCoverBig left, DeckCoverBig right) {
		left .RightCover = right;
		right.LeftCover = left;
	}

	DeckCoverBig AddCover(DeckId deckId, DeckCoverBig prevCover) {
		var cover = R.DeckUI.InstantiateCoverBig();
		cover.transform.SetParent(Grid.transform, worldPositionStays:false);
		cover.SetDeckToShow(deckId);

		// 커버끼리 연결
		if (prevCover != null) {
			LinkCoverLeftAndRight(prevCover, cover);
		}
		prevCover = cover;

		// A repeated deck id overwrites the earlier dictionary entry, while the earlier cover
		// stays linked in the chain.
		_dictCover[deckId] = cover;
		return cover;
	}

	void AddComingSoonCover(DeckCoverBig prevCover) {
		var cover = R.DeckUI.InstantiateComingSoonCoverBig();
		cover.transform.SetParent(Grid.transform, worldPositionStays:false);
		cover.SetDeckToShow(DeckId.Invalid);

		// 커버끼리 연결
		if (prevCover != null) {
			LinkCoverLeftAndRight(prevCover, cover);
		}

		// dictionary
		_dictCover[DeckId.Invalid] = cover;

		return;
	}

	void MakeDeckCovers() {
		DeckCoverBig prevCover = null;
		// +
		foreach (DeckData deckData in DeckDB.Each()) {
			prevCover = AddCover(deckData, prevCover);
		}
		// 마지막에 준비중
		AddComingSoonCover(prevCover);
	}


	// 스케일 조정
	//
	float CalculateCenterX() {
		// The panel moves opposite to its content, so negating its local x gives the content x now
		// at the view center. ShowAndSetScrollTo sets the panel to -x of a cover, which makes this
		// value equal that cover's x.
		return -Panel.transform.localPosition.x;
	}

	float CalculateDistFromCenter(DeckCoverBig cover, float center) {
		// Panel 로컬 포지션 기준
		float localX = cover.transform.localPosition.x;
		return Mathf.Abs(center - localX);
	}

	void ResetAllScale() {
		var screenAspect = ScreenAspectHandler.Cur;
		float aspectScale = screenAspect.Switch(1f, 0.95f);

		var center = CalculateCenterX();

		foreach (var cover in _dictCover.Values) {
			var dist = CalculateDistFromCenter(cover, center);

			// Scale drops from 1.05 by 1 per 500 units and is clamped to 0.75..1. Dist 0 gives 1,
			// 100 gives 0.85, and 150 or more (a neighbor a full 352 cell away, for example) gives
			// 0.75. The result is then multiplied by 1 or 0.95 depending on aspect.
			float scale = Mathf.Clamp(1.05f - dist / 500f, 0.75f, 1f);
			cover.transform.SetLocalScale(scale * aspectScale);
		}
	}


	// 스크롤
	//
	public void ShowAndSetScrollTo(DeckCoverBig cover) {
		ChangeCurrentCover(cover);

		Vector3 localPos = cover.transform.localPosition;

		// Jumps without animation, setting clipOffset and the panel position together so the clip
		// area stays aligned with the moved panel.
		Panel.clipOffset = localPos;

		localPos.x = -localPos.x;
		Panel.transform.localPosition = localPos;

		// Rescales now because Update does nothing at rest; the spring is then disabled so a
		// running animation cannot pull the view away from this position.
		ResetAllScale();

		// @Hack
		ScrollView.DisableSpring();
	}

	public void ShowAndSetScrollTo(DeckId deckId) {
		var cover = FindCover(deckId);
		// Unity's object bool test skips the jump when FindCover returned null.
		if (cover) {
			ShowAndSetScrollTo(cover);
		}
	}

	public DeckCoverBig GetCoverOnCenter() {
		float center = CalculateCenterX();
		float bestDistFromCenter = float.PositiveInfinity;

		DeckCoverBig bestCover = null;
		foreach (var cover in _dictCover.Values) {
			var dist = CalculateDistFromCenter(cover, center);
			// 최적화
			// 커버들이 좌우로 정렬되어있기 때문에 그 검사를 줄이기 위해
			// dist가 처음으로 증가하기 시작하면 ... break;
			if (dist > bestDistFromCenter) {
				// Stops at the first increase in distance, which assumes the dictionary yields
				// covers in left-to-right insertion order; on a tie the later cover wins.
				break;
			}
			bestDistFromCenter = dist;
			bestCover = cover;
		}
		return bestCover;
	}


	void CenterOnWithAnim(Transform t) {
		if (t == null) {
			return;
		}
		// Animated centering enables the SpringPanel, so Update then picks up the new center cover
		// and fires OnCoverChangeByScroll.
		CenterOnChild.CenterOn(t);
	}

	public void MoveLeft() {
		CenterOnWithAnim(CurrentCover.LeftCover.transform);
	}

	public void MoveRight() {
		CenterOnWithAnim(CurrentCover.RightCover.transform);
	}


	//
	//
	public void OnScreenAspectChange(ScreenAspect aspect) {

		if (CurrentCover == null) {
			// 아직 초기화 전에 뷰 앵글 변경이 있는 게 아무래도 버그인 것 같다
			return;
		}

		// grid
		Grid.cellWidth = ScreenAspectHelper.Switch(aspect, CellWidthTall, CellWidthWide);

		// Cells are 368 wide for tall and 352 for wide; after Reposition moves the covers, the
		// view is re-snapped to CurrentCover so it does not stay at an old x.
		Grid.Reposition();

		ShowAndSetScrollTo(CurrentCover);
		ResetAllScale();
	}

}

}
