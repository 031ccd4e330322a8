/*
 * Fades the glow with distance: alpha is (1 - dist/350)² clamped, so dist 175 gives 0.25.
 */
using UnityEngine;

namespace Solitaire {
public class DeckCoverFlowEventListener_ComingSoon : DeckCoverFlowEventListener {

	public UI2DSprite        Glow;

	// dist: Panel 중심 점과의 거리
	public override void OnScrollWhileDisplaying(float dist) {
		float ratio = Mathf.Clamp01(1f - dist / 350f);
		Glow.alpha = ratio * ratio;
	}
}

}
