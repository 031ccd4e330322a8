/*
 * Moves a card from its current position to a target along a SmoothStep curve, with Play setting
 * up the run. Play stops any shake first. If the card is already at the target, Play fires the
 * callback at once and leaves the tween disabled. When isTopZLevel is set, the card is lifted by
 * CardMoveZLevel during the move so it draws above other cards. At the end the card snaps to the
 * target, the callback fires, and disabling clears the callback.
 */
using System;
using UnityEngine;

namespace Solitaire {

public class MoveTween : MonoBehaviour {

	Vector3 _targetPos;
	Vector3 _startPos;
	float _duration;
	float _startTime; // seconds
	bool _isTopZLevel;
	FpsSmooth _fpsLimit;

	Action _callback;

	public static void Play (CardGO card, Vector3 targetPos, float duration = 0.2f, bool isTopZLevel = true, Action callback = null) {
		card.ShakeTween.enabled = false;
		if (card.transform.position.Equals(targetPos)) {
			card.MoveTween.enabled = false;
			callback.CheckAndCall();
			return;
		}

		var tween = card.MoveTween;
		tween._targetPos = targetPos;
		tween._startPos = tween.transform.position;
		tween._duration = duration;
		tween._startTime = Time.time;
		tween._isTopZLevel = isTopZLevel;
		tween._callback = callback;
		tween.enabled = true;
	}

	void OnEnable () {
		_fpsLimit.On();
	}

	void OnDisable () {
		enabled = false;
		_fpsLimit.Off();
		_callback = null;
	}

	void Update () {
		if (!enabled)
			return;

		var timeElapsed = Time.time - _startTime;
		var progress = (timeElapsed / _duration);

		if (progress < 0)
			return;

		if (0f <= progress && progress < 1f) {
			// Vector2.Lerp drops z, which is why z is taken from the target on the next line.
			Vector3 newPos = Vector2.Lerp(_startPos, _targetPos, Mathf.SmoothStep(0, 1, progress));
			newPos.z = _targetPos.z + (_isTopZLevel ? GameConfig.Anim.CardMoveZLevel : 0);
			transform.position = newPos;
		}
		else if (progress >= 1f) {
			Finish();
		}
	}

	void Finish () {
		transform.position = _targetPos;
		_callback.CheckAndCall();
		enabled = false;
	}
}

}
