/*
 * Plays a one-shot coin burst each time the object is enabled: a blur pops in, scales up and
 * fades, the pong and big bling animations play, and then the small blings start 0.1 s apart.
 * After a final 0.3 s pause the coroutine deactivates its own GameObject. That triggers OnDisable,
 * which hides and disables every part so the next enable starts from scratch.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

namespace Solitaire {

public class FXCoinPong : MonoBehaviour {

	public UI2DSprite Blur;
	public UI2DSpriteAnimation Pong;
	public UI2DSpriteAnimation BlingBig;
	public UI2DSpriteAnimation[] BlingSmall;

	void OnEnable () {
		StartCoroutine(CoroutinePlay());
	}

	void OnDisable () {
		Blur.SetGOActive(false);
		DeactivateAndDisable(Pong);
		DeactivateAndDisable(BlingBig);
		for (int i = 0; i < BlingSmall.Length; ++i) {
			DeactivateAndDisable(BlingSmall[i]);
		}
	}

	IEnumerator CoroutinePlay () {
		// blur
		Blur.DOKill(false);
		Blur.SetGOActive(true);
		DOTweenHelper.DOFadeIn(Blur, 0.2f);
		Blur.transform.SetLocalScale0();
		Blur.transform
			.DOScale(1.3f, 0.4f)
			.SetEase(Ease.OutBack, 1.3f);
		DOTweenHelper.DOFadeOut(Blur, 0.4f)
			.SetEase(Ease.InSine)
			.SetDelay(0.3f);

		// pong
		Pong.SetGOActive(true);
		BlingBig.SetGOActive(true);
		Pong.Play();
		BlingBig.Play();

		yield return new WaitForSeconds(0.32f);

		foreach (UI2DSpriteAnimation bling in BlingSmall) {
			bling.SetGOActive(true);
			bling.Play();
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(0.3f);
		gameObject.SetActive(false);
	}

	static void DeactivateAndDisable (UI2DSpriteAnimation anim) {
		anim.enabled = false;
		anim.SetGOActive(false);
	}
}

}
