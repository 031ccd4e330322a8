using UnityEngine;

namespace Solitaire {
public class GameTimer {

	/// <summary>
	/// 게임 시작 전엔 false
	/// </summary>
	public bool IsStarted { get; private set; }

	// 시작 후 누적된 시간, 단위 초
	public float PlayTime { get; private set; }

	bool _isRunning;

	// "MM:SS"
	public string DisplayTime {
		get {
			return FormatSeconds(PlayTime);
		}
	}
	// seconds
	public int PlayTimeInSeconds {
		get {
			// Truncates, e.g. 59.9 s reads as 59.
			return (int)PlayTime;
		}
	}

	static char[] _formatSecondsBuf = new char[] { '0', '0', ':', '0', '0' };
	/// <summary>
	/// Reuses one shared buffer but returns a new string. For example, 125.7 s is 12570
	/// centiseconds, giving 2 minutes and 5 seconds, or "02:05".
	/// </summary>
	static string FormatSeconds (float elapsed) {
		var centiseconds = (int)(elapsed * 100);
		var onlyMinutes = centiseconds / 6000;
		var secondsLeft = (centiseconds % 6000) / 100;
		
		_formatSecondsBuf[0] = (onlyMinutes / 10).ToNumChar();
		_formatSecondsBuf[1] = (onlyMinutes % 10).ToNumChar();
		_formatSecondsBuf[3] = (secondsLeft / 10).ToNumChar();
		_formatSecondsBuf[4] = (secondsLeft % 10).ToNumChar();

		return new string(_formatSecondsBuf);
	}

	/// <summary>
	/// GameStateIn에서 ready-e 될 때, gamestate-restored의 state.timer에 save data 복구될 후 호출
	/// </summary>
	public void Start () {
		// A second Start is ignored with a warning. PlayTime is never reset here, so loaded time
		// carries on.
		if (IsStarted) {
			Debug.LogWarning("Timer is already started.");
			return;
		}

		IsStarted = true;
		_isRunning = true;
	}

	/// <summary>
	/// Must be called every frame by the owner. It accumulates Time.deltaTime, so it follows the
	/// time scale.
	/// </summary>
	public void Update () {
		if (_isRunning)
			PlayTime += Time.deltaTime;
	}

	/// <summary>
	/// 게임 시작 도중 타이머를 일시 정지하되 나중에 resume 가능하게 함.
	/// </summary>
	public void Pause () {
		if (!IsStarted)
			return;
		_isRunning = false;
	}

	public void Resume () {
		if (!IsStarted)
			return;
		if (!_isRunning)
			_isRunning = true;
	}
	
	/// <summary>
	/// 게임 시작 완전히 중지.
	/// </summary>
	public void Stop () {
		// Keeps PlayTime. Only the started and running flags are cleared.
		IsStarted = false;
		_isRunning = false;
	}

	public TimerSavedData Save () {
		return new TimerSavedData(PlayTime);
	}

	/// <summary>
	/// Restores only the elapsed time. Start still has to be called to run the timer.
	/// </summary>
	public void Load (TimerSavedData saveData) {
		PlayTime = saveData.PlayTime;
	}

}

}
