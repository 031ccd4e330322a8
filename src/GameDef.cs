namespace Solitaire {

/// <summary>
/// InGameScene 내에서의 게임 설정
/// 
/// 최초 게임을 시작할 때 초기화하고, 재시작 / 게임 오버 / 게임 클리어 등 새로운 플레이가 시작될 때 초기화 후 재사용 한다.
/// </summary>
public class GameDef {

	/// <summary>
	/// Only the first Next has InitialGame set. Every later one is a default instance unless a
	/// caller sets flags before it is popped.
	/// </summary>
	static GameDef _next = new GameDef { InitialGame = true };
	public static GameDef Next { get { return _next; } }

	/// <summary>
	/// Hands out the current settings and replaces them with a fresh default, so each instance is
	/// consumed once.
	/// </summary>
	public static GameDef PopNext () {
		var current = Next;
		_next = new GameDef();
		return current;
	}

	/// <summary>
	/// 새로운 게임 단위로 취급할 지 여부
	/// </summary>
	public bool CountAsNewGame {
		get {
			// A new game means tap-to-start is shown, there is no save, or it is a retry.
			return ShouldShowTapToStart || SavedData == null || IsRetry;
		}
	}

	public bool ShouldShowTapToStart {
		get {
			return (InitialGame && !DidStartPlay) || MustShowTapToStart;
		}
	}

	public bool ShouldPlaceCardWithAnim {
		get {
			return CountAsNewGame;
		}
	}

	public bool IsLoadedFromPlaying {
		get {
			// Not the inverse of CountAsNewGame: a save with MustShowTapToStart set counts as
			// both.
			return SavedData != null && !IsRetry;
		}
	}

	/// <summary>
	/// UserInteraction.StartPlayMandatory 후 초기화, 그 전에는 true
	/// 
	/// 재시작 등의 원인으로 새 게임을 시작해야 할 경우만 이 값을 미리 true로 설정.
	/// 단 이 값에 관계없이 SavedData가 null일 경우 여기서 새 게임 취급. 즉 이 값은 이어하기가 있는데도 새 게임을 이끌어낼 뿐, 강제로 새 게임을 시작하게 하지는 않음.
	/// </summary>
	public bool InitialGame;

	/// <summary>
	/// 기존 게임을 지속할 수 없을 때 새 게임을 준비하여 InGameScene을 시작할 때 true.
	/// 
	/// InitialGame으로는 재시작에 대한 처리가 불가능해 이렇게 구분해줌.
	/// </summary>
	public bool MustShowTapToStart;

	public bool IsRetry;

	/// <summary>
	/// 저장 게임 유무.
	/// 
	/// null이면 새 게임.
	/// </summary>
	public GameSavedData SavedData;

	/// <summary>
	/// 게임 시작 1회 이상. shuffle 중단에서 게임 재개하는 경우는 false.
	/// 
	/// 새 게임 시 false로 초기화.
	/// UserInteraction.StartPlayMandatory 계열 시 true로 설정.
	/// </summary>
	public bool DidStartPlay;

	public bool WasPlayingAutoPlay;
}

}
