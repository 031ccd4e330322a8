/*
 * A per-deck asset that restyles the detail screen. Without a custom theme it uses fixed brown
 * background and close-button colors. With one, it takes its colors from DeckThemeDB and can swap
 * the current cover's locked art and tape. Arrow, lock-frame and use-button sprites are applied in
 * both cases.
 */
using UnityEngine;
using Solitaire;

namespace Solitaire {

public class DeckDetailTheme : ScriptableObject {

	static Color _colorBG          = new Color(46/255f, 21/255f,  0   );
	static Color _colorCloseButton = new Color(104/255f, 62/255f, 32/255f);

	public DeckId CustomThemeId = DeckId.Invalid;

	public Sprite SpriteCoverLocked;
	public Sprite SpriteTape;

	public Sprite SpriteLeftArrow;
	public Sprite SpriteRightArrow;

	public Sprite SpriteItemLockFrame;

	public Sprite SpriteUseButton;
	public Sprite SpriteInUseButton;
	public Sprite SpriteUndiscoveredButton;

	// ------------------------- methods -------------------------

	public bool UseCustomTheme { get { return CustomThemeId.IsValid(); } }

	public void Apply(DeckDetailMain main, Camera cam) {

		// A valid CustomThemeId is what selects the DeckThemeDB colors and the cover sprite swaps.
		if (UseCustomTheme == false) {
			// 커스텀 테마가 아닐 때는 'BG 컬러'를 써서 동일 효과를 본다
			SetColorLikeBG(main, cam, _colorBG);
			SetColorLikeCloseButton(main, _colorCloseButton);

		} else {
			DeckTheme theme = DeckThemeDB.Get(CustomThemeId);
			SetColorLikeBG(main, cam, theme.Get(DeckThemeKeyId.DetailBg));
			SetColorLikeCloseButton(main, theme.Get(DeckThemeKeyId.CloseButton));
			
			// cover
			bool isOwned = MyDeck.HasDeck(CustomThemeId);

			// Uses the cover flow's current cover, so that cover must already be set when the
			// theme is applied.
			DeckCoverBig cover = main.CoverFlow.CurrentCover;

			// locked일 때 인스펙터를 참조하여 뒷배경 변경
			if (isOwned == false && SpriteCoverLocked != null) {
				cover.Cover.sprite2D = SpriteCoverLocked;
				// The material is cleared so the locked sprite draws without the cover's previous
				// material.
				cover.Cover.material = null;
			}

			// tape : 고스트나이트 온리
			if (SpriteTape != null) {
				cover.Tape.sprite2D = SpriteTape;
				cover.Tape.MakePixelPerfect();
			}
		}

		// cover flow arrow
		main.CoverFlow.LeftArrow.sprite2D  = SpriteLeftArrow;
		main.CoverFlow.RightArrow.sprite2D = SpriteRightArrow;

		// item - lock frame
		main.ItemTable.SetLockFrame(SpriteItemLockFrame);

		// use button
		main.UseButton.SetSprite(
			use          : SpriteUseButton, 
			inUse        : SpriteInUseButton, 
			undiscovered : SpriteUndiscoveredButton);
	}

	// BG / Shadow
	static private void SetColorLikeBG(DeckDetailMain main, Camera cam, Color color) {
		// The camera, both shadows and the button label share one color so the shadows blend into
		// the background.
		cam.backgroundColor = color;

		main.CoverFlow.LeftShadow .color = color;
		main.CoverFlow.RightShadow.color = color;

		main.UseButton.Label.color = color;
	}

	// 닫기 버튼
	static private void SetColorLikeCloseButton(DeckDetailMain main, Color color) {
		main.CloseButtonTall.color = color;
		main.CloseButtonWide.color = color;
	}

}

}
