/*
 * Holds the two button widgets a Space content prefab exposes.
 */
using UnityEngine;

namespace Solitaire {

public class DeckDetailContentSpaceController : MonoBehaviour {
	public UIWidget EnterCodeButton;
	public UIWidget SeeMyCodeButton;
}

}
