/*
 * Flips a card over 0.18 s by squeezing its x scale along a cosine from 1 to 0 and back. The face
 * switches once progress passes 0.5, and the scale is reset to 1 at the end.
 */
using UnityEngine;

namespace Solitaire {
public class TurnOverTween : MonoBehaviour {

	const float _duration = 0.18f;

	[SerializeField] CardGO _card;
	bool _isFaceUp;
	float _startTime;

	public static void Play (CardGO card, bool isFaceUp) {
		var tween = card.TurnOverTween;
		tween._isFaceUp = isFaceUp;
		tween._startTime = Time.time;
		tween.enabled = true;
	}
	
	void Update () {
		var timeElapsed = Time.time - _startTime;
		var progress = (timeElapsed / _duration);
		
		if (progress >= 1) {
			transform.SetLocalScaleX(1);
			_card.SetFace(_isFaceUp);
			enabled = false;
			return;
		}

		if (progress > 0.5f) {
			_card.SetFace(_isFaceUp);
		}			

		// For example, progress 0.25 gives 0.5 and progress 0.5 gives 0.
		var animValue = (0.5f * Mathf.Cos(2 * Mathf.PI * progress)) + 0.5f;
		transform.SetLocalScaleX(animValue);
	}
}

}
