using UnityEngine;

namespace Solitaire {

public static class GameConfig {

	public static class Card {
		public static readonly Vector2 Size = new Vector2(1.02f, 1.41f);	// 카드 보드 영역 뿐 아닌 터치 영역도 이 사이즈로 결정됨
	}

	public static class Anim {
		public const float CardShakeZLevel = -130;	// 게임 시작시 첫 화면 상 카드가 스택될 때 바닥에서 튀어나오는 문제를 우회하기 위하여
		/// <summary>
		/// Added to the target z while a card moves with isTopZLevel. The shake level of -130 sits
		/// past it.
		/// </summary>
		public const float CardMoveZLevel = -100;
		/// <summary>
		/// ShakeTween and TurnOverTween keep their own 0.15 and 0.18 constants, and MoveTween.Play
		/// defaults to 0.2. Changing these values does not change them.
		/// </summary>
		public const float CardTurnOverTimeDuration = 0.18f;
		public const float CardMoveTimeDuration = 0.2f;
		public const float CardShakeTimeDuration = 0.15f;
		public const float TableauRepositionTimeDuration = 0.1f;
		public const float BeforeCeremonyDuration = 0.8f; // ceremony 전 board clean하는 시간

		public const float BeforeCeremonyCleanCardOffset = 5f;
		/// <summary>
		/// Tied to BeforeCeremonyDuration so the clean-up moves end within the pre-ceremony window.
		/// </summary>
		public const float BeforeCeremonyCleanCardDuration = BeforeCeremonyDuration;

		public const float AutoCompleteDelay = 0.1f;

		public const float HUDHideWidgetDuration = 0.3f;
		public const float HUDHideScoreboardY = 200;
	}

	public static class Drag {
		public const float JudgeDragDistance = 0.2f; // 드래그 대신 탭으로 판단하기 위한 최소한의 이동거리
	}

	public static class Hint {
		// 카드 이동 duration
		public const float CardMoveDuration = 0.5f;
		public const float CardFadeDuration = 0.5f;
		public const int AnimationBaseZLevel = -25;
		public const float DeleteDelay = 0.5f;
		public const float CheckAvailableHintDelay = 3;
		public const float AutoShowDelay = 20;
		public const float AutoPlayInterval = 0.02f;
	}

	public static class Layout {
		/// <summary>
		/// At -150 the touch boxes sit past both the moving (-100) and shaking (-130) card z
		/// levels.
		/// </summary>
		public const float DrawTouchBoxZLevel = -150f;
		public const float WasteTouchBoxZLevel = -150;

		// down cards on tableau
		public const float MinDownCardYInterval = 0.15f;
		public const float DownCardYInterval = 0.25f;

		// face up stack cards on tableau
		public const float MinCardYInterval = 0.33f;
		public const float CardYInterval = 0.53f;
	}
}

}
