/*
 * Wobbles a card sideways around a target position for 0.15 s, then snaps its x and y to the
 * target and disables itself. Play does nothing while the card is moving, so a move always takes
 * precedence over a shake.
 */
using UnityEngine;

namespace Solitaire {
public class ShakeTween : MonoBehaviour {

	const float _duration = 0.15f;

	Vector3 _targetPos;
	bool _isTopZLevel;
	float _startTime;
	FpsSmooth _fpsLimit;

	public static void Play (CardGO card, Vector3 targetPos, bool isTopZLevel = false) {
		if (card.IsMoving)
			return;
		var tween = card.ShakeTween;
		tween._targetPos = targetPos;
		tween._isTopZLevel = isTopZLevel;
		tween._startTime = Time.time;
		tween.enabled = true;
	}

	void OnEnable () {
		_fpsLimit.On();
	}

	void OnDisable () {
		enabled = false;
		_fpsLimit.Off();
	}

	void Update () {
		if (!enabled)
			return;
		
		var timeElapsed = Time.time - _startTime;
		var progress = (timeElapsed / _duration);
		
		if (progress >= 1) {
			enabled = false;
			transform.SetPosXY(_targetPos);
			return;
		}

		var newPos = _targetPos;
		// sin(progress × 15) sweeps about 2.4 cycles over the run, with 0.085 units of amplitude.
		newPos.x += Mathf.Sin(progress * 15f) * 0.085f;
		if (_isTopZLevel)
			newPos.z += GameConfig.Anim.CardShakeZLevel;
		transform.position = newPos;
	}
}

}
