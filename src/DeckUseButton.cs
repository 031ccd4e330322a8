/*
 * Switches a single button between play, in-use and undiscovered looks and sends each click to the
 * action for the current state. SetSprite swaps the three backgrounds and redraws the button.
 */
using System;
using UnityEngine;
using Solitaire;

namespace Solitaire {

public class DeckUseButton : MonoBehaviour {
	public enum State {
		Use,            // PLAY 버튼 (deck이 있을 때)
		InUse,          // IN USE
		Undiscovered,   // UNDISCOVERED (deck이 없을 때)
	}

	public UI2DSprite  BG;
	public UILabel     Label;

	public Sprite      BGUse;
	public Sprite      BGInUse;
	public Sprite      BGUndiscovered;

	public Action      OnClickUse;
	public Action      OnClickInUse;
	public Action      OnClickUndiscovered;
	
	// ------------------------------- private -------------------------------

	private State        _type     = (State)(-1);

	// ------------------------- methods - unity -------------------------

	void Awake() {
		BG.SetOnClick(OnClickButton);
	}

	// ------------------------- methods -------------------------

	public void SetType(State type) {
		_type = type;
		Refresh();
	}

	void Refresh() {
		// The initial -1 matches no case, so nothing is drawn and clicks do nothing until SetType
		// is called.
		switch (_type) {
			case State.Use:
				Show(BGUse , "deckdetail_btn_use");
				break;

			case State.InUse:
				Show(BGInUse, "deckdetail_btn_inuse");
				break;

			case State.Undiscovered:
				Show(BGUndiscovered, "deckdetail_btn_undiscovered");
				break;
		}
	}

	// bg, label
	void Show(Sprite bg, string textKey) {
		BG.sprite2D = bg;
		Label.TryFill(GameText.Get(textKey));
	}

	public void SetSprite(Sprite use, Sprite inUse, Sprite undiscovered) {
		BGUse          = use;
		BGInUse        = inUse;
		BGUndiscovered = undiscovered;

		// Redraws so that a theme applied after SetType shows its new sprite at once.
		Refresh();
	}

	// ------------------------- methods -------------------------

	void OnClickButton() {
		// Only the current state's action runs; the other actions stay assigned but unused until
		// the state changes.
		switch (_type) {
 			case State.Use:
 				OnClickUse.CheckAndCall();
 				break;

			case State.InUse:
				OnClickInUse.CheckAndCall();
				break;

			case State.Undiscovered:
				OnClickUndiscovered.CheckAndCall();
				break;
		}
	}
}

}
