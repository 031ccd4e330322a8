/*
 * Animates a coin that pops up, blings, then shrinks and flies to the shared static
 * TargetPosition, destroying itself about 1.4 s after Start (0.4 + 0.3 + 0.2 + 0.2 + 0.3).
 * TargetPosition must be set before the fly step runs. While enabled, the object keeps FpsSmooth
 * on and listens for screen aspect changes, and it destroys itself immediately if the aspect
 * changes mid-flight.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Solitaire {

public class FXRandomCoin : MonoBehaviour {

	public static Vector2 TargetPosition;

	public UI2DSprite Coin;
	public UI2DSprite Blur;
	public UI2DSprite Bling;
	public UI2DSpriteAnimation AnimAppear;
	public UI2DSpriteAnimation AnimLoop;

	FpsSmooth _fpsSmooth;

	void Start () {
		StartCoroutine(CoroutinePlay());
	}

	void OnEnable () {
		_fpsSmooth.On();
		ScreenAspectHandler.BeforeScreenAspectChange += OnScreenAspectChange;
	}

	void OnDisable () {
		_fpsSmooth.Off();
		ScreenAspectHandler.BeforeScreenAspectChange -= OnScreenAspectChange;
	}

	void OnScreenAspectChange (ScreenAspect aspect) {
		Destroy(gameObject);
	}

	IEnumerator CoroutinePlay () {
		DOTweenHelper.DOFadeIn(Coin, 0.2f);
		// Rises 30 units relative to the current height, while the blur runs alongside.
		transform.DOLocalMoveY(30f, 0.4f).SetRelative().SetEase(Ease.InOutFlash, 2f, 0f);
		AnimAppear.Play();
		PlayBlurFadeOut();

		yield return new WaitForSeconds(0.4f); // until bling

		PlayBling();

		yield return new WaitForSeconds(0.3f);

		AnimLoop.Play();
		transform.DOLocalMoveY(10f, 0.2f).SetRelative().SetEase(Ease.OutCubic);

		yield return new WaitForSeconds(0.2f);

		DOTweenHelper.DOScaleXY(transform, 0.38f, 1.5f);
		// X and Y use separate eases, so the flight path curves instead of running straight.
		transform
			.DOMoveX(TargetPosition.x, 0.5f)
			.SetEase(Ease.OutSine);
		transform
			.DOMoveY(TargetPosition.y, 0.5f)
			.SetEase(Ease.Linear);

		yield return new WaitForSeconds(0.2f);

		PlayBlurFadeIn();
		// Turning looping off lets the loop animation stop rather than keep cycling until the
		// object is destroyed.
		AnimLoop.loop = false;

		yield return new WaitForSeconds(0.3f);

		Destroy(gameObject);
	}

	void PlayBling () {
		Bling.SetGOActive(true);
		DOTweenHelper.DOScaleXY(Bling.transform, 1f, 0.2f);
		DOTweenHelper.OnCompleteDeactivate(DOTweenHelper.DOFadeOut(Bling, 0.2f).SetDelay(0.2f), Bling.gameObject);
	}

	void PlayBlurFadeOut () {
		Blur.SetGOActive(true);
		Blur.transform.SetLocalScaleX(0.2f);
		Blur.transform.DOScaleX(1f, 0.28f).SetEase(Ease.InSine);
		Blur.alpha = 0.8f;
		// The blur stretches from 20% to full width in 0.28 s, then fades after a 0.4 s delay and
		// is deactivated.
		DOTweenHelper.OnCompleteDeactivate(DOTweenHelper.DOFadeOut(Blur, 0.4f).SetDelay(0.4f),
			Blur.gameObject);
	}

	void PlayBlurFadeIn () {
		Blur.SetGOActive(true);
		Blur.transform.SetLocalScaleX(1f);
		Blur.alpha = 0f;
		DOTweenHelper.DOAlpha(Blur, 0.6f, 1f);
	}
}

}
