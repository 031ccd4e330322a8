using UnityEngine;

namespace Solitaire {
/// <summary>
/// Per-cover hook called while the flow scrolls. dist is in panel-local units, and the default does
/// nothing.
/// </summary>
public class DeckCoverFlowEventListener : MonoBehaviour {
	// dist: Panel 중심 점과의 거리
	public virtual void OnScrollWhileDisplaying(float dist) { 
	}
}

}
