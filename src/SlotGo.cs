/*
 * Sets up an empty slot's sprites from a slot model and its colours from the deck theme, and
 * records the CardLoc the slot stands for.
 */
using UnityEngine;

namespace Solitaire {
public class SlotGO : MonoBehaviour {

	public SpriteRenderer BG;
	public SpriteRenderer Shadow;
	public SpriteRenderer Symbol;
	public SpriteRenderer SymbolShadow;
	public SpriteRenderer TopHighlight;
	public SpriteRenderer BottomHighlight;
	public BoxCollider2D Collider;

	public CardLoc CardLoc { get; set; }

	public void Init (SlotModel model, DeckTheme theme, CardLoc cardLoc) {
		CardLoc = cardLoc;
		// Every Init turns the collider back on, whatever its earlier state.
		Collider.enabled = true;
		BG.sprite = model.BG;
		Shadow.sprite = model.Shadow;
		SymbolShadow.sprite = model.SymbolShadow;
		Symbol.sprite = model.Symbol;
		TopHighlight.sprite = model.Highlight;
		// Both highlights share one sprite and one colour.
		BottomHighlight.sprite = model.Highlight;

		BG.color = theme.Get(ColorTag.SlotBG);
		Shadow.color = theme.Get(ColorTag.SlotShadow);
		SymbolShadow.color = theme.Get(ColorTag.SlotSymbolShadow);
		Symbol.color = theme.Get(ColorTag.SlotSymbol);
		TopHighlight.color = theme.Get(ColorTag.SlotHighlight);
		BottomHighlight.color = theme.Get(ColorTag.SlotHighlight);
	}
}

}
