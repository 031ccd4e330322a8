/*
 * Binds a card's rank, suit, sprites and theme colours to its child renderers, and exposes face,
 * shadow and fade controls. The face state is simply which of FrontGO and BackGO is active, so
 * FaceUp, FaceDown, FlipFace, IsFaceUp and the turn-over tween all read and write that pair. The
 * three tween components are driven through their own static Play methods, and the Is* properties
 * only report whether each one is enabled. Key, ToString and the implicit CardKey conversion
 * depend on Init having run first.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Solitaire {

// 클래스 분리하지 않는다.
public class CardGO : MonoBehaviour {

	public CardKey Key { get; private set; }

	public MoveTween MoveTween { get { return _moveTween; } }

	public ShakeTween ShakeTween { get { return _shakeTween; } }

	public TurnOverTween TurnOverTween { get { return _turnOverTween; } }

	/// <summary>
	/// Each tween disables itself when it finishes, so these flags stay true only while an
	/// animation is running.
	/// </summary>
	public bool IsMoving { get { return _moveTween.enabled; } }
	public bool IsShaking { get { return _shakeTween.enabled; } }
	public bool IsTurningOver { get { return _turnOverTween.enabled; } }

	public Collider2D Collider;
	public GameObject GO;
	public SpriteRenderer Front;
	public SpriteRenderer Back;
	public SpriteRenderer TopShadow;
	public SpriteRenderer LeftShadow;
	public GameObject FrontGO;
	public GameObject BackGO;
	public GameObject TopShadowGO;
	public GameObject LeftShadowGO;
	public SpriteRenderer RankRenderer;
	public SpriteRenderer SuitRenderer;
	public Transform SuitRendererTransform;
	public SpriteRenderer SmallSuitRenderer;
	public CardTouchHandler TouchHandler;

	public void Init (CardModel cardModel, DeckTheme theme) {
		Key = new CardKey(cardModel.Rank, cardModel.Suit);
		name = Key.ToString();
		RankRenderer.sprite = cardModel.RankSprite;
		SmallSuitRenderer.sprite = cardModel.SmallSuit;
		SuitRenderer.sprite = cardModel.BigSuit;
		// J, Q and K centre the big suit sprite, while the other ranks offset it down and slightly
		// left.
		if (CardHelper.IsJQK(cardModel.Rank))
			SuitRendererTransform.SetLocalPosXY(Vector2.zero);
		else
			SuitRendererTransform.SetLocalPosXY(-0.02f, -0.2f);
		Front.sprite = cardModel.Front;
		Back.sprite = cardModel.Back;
		TopShadow.sprite = cardModel.ShadowTop;
		LeftShadow.sprite = cardModel.ShadowLeft;

		// Only the rank and the small suit take the red or black theme colour, and the big suit
		// keeps its sprite colour.
		var color = theme.Get((Key.Color == CardColor.Red) ? ColorTag.CardRed : ColorTag.CardBlack);
		RankRenderer.color = color;
		SmallSuitRenderer.color = color;

		var shadowColor = theme.Get(ColorTag.BoardShadow);
		TopShadow.color = shadowColor;
		LeftShadow.color = shadowColor;
	}

	[SerializeField] MoveTween _moveTween;
	[SerializeField] ShakeTween _shakeTween;
	[SerializeField] TurnOverTween _turnOverTween;

	/// <summary>
	/// Hides both shadows so that a card taken from the pool does not carry over shadow state.
	/// </summary>
	public void CleanForPushPool() {
		SetShowLeftShadow(false);
		SetShowTopShadow(false);
	}

	// true가 넘어와야 명시적으로 face up된다.
	public void SetFace (bool faceUp) {
		if (faceUp)
			FaceUp();
		else
			FaceDown();
	}

	public void FlipFace () {
		if (IsFaceUp())
			FaceDown();
		else
			FaceUp();
	}

	public void FaceUpAndActivateGO () {
		GO.SetActive(true);
		FaceUp();
	}

	public void FaceUp () {
		FrontGO.SetActive(true);
		BackGO.SetActive(false);
	}

	public void FaceDown () {
		FrontGO.SetActive(false);
		BackGO.SetActive(true);
	}

	public bool IsFaceUp () {
		return FrontGO.activeSelf;
	}

	public void SetShowTopShadow (bool isShow) {
		TopShadowGO.SetActive(isShow);
	}

	public void SetShowLeftShadow (bool isShow) {
		LeftShadowGO.SetActive(isShow);
	}

	/// <summary>
	/// Starts an alpha-to-zero tween on each of the seven renderers. Only the last tween created,
	/// LeftShadow's, gets the callback, and all seven share one duration.
	/// </summary>
	public void FadeOut (float duration, Action callback) {
		Tween fade = null;
		EachSpriteToFade().Do(r => fade = r.DOFade(0f, duration));
		fade.OnComplete(() => callback.CheckAndCall());
	}

	IEnumerable<SpriteRenderer> EachSpriteToFade () {
		yield return Front;
		yield return Back;
		yield return RankRenderer;
		yield return SuitRenderer;
		yield return SmallSuitRenderer;
		yield return TopShadow;
		yield return LeftShadow;
	}

	/// <summary>
	/// TurnOverTween is left running, so a flip in progress still completes.
	/// </summary>
	public void DisablePosTweens () {
		this.MoveTween.enabled = false;
		this.ShakeTween.enabled = false;
	}

	public static implicit operator CardKey (CardGO thiz) {
		return thiz.Key;
	}

	public override string ToString () {
		return string.Format("[CardGO: CardKey={0}]", Key);
	}
}

}
