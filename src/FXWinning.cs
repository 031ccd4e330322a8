/*
 * Plays the win banner: the background opens over 0.3/0.7 ≈ 0.43 s and closes after about 1.57 s,
 * the clip appears after about 0.14 s, and the clear music follows. The object destroys itself 3 s
 * after the music starts.
 */
using DG.Tweening;
using GAFInternal.Core;
using System.Collections;
using UnityEngine;

namespace Solitaire {

public class FXWinning : MonoBehaviour {

	const float _playSpeed = 0.7f;

	public Transform BG;
	public GAFBaseClip Clip;

	FpsSmooth _fpsSmooth;

	void Start () {
		StartCoroutine(StartPlay());
	}

	void OnEnable () {
		_fpsSmooth.On();
	}

	void OnDisable () {
		_fpsSmooth.Off();
	}

	IEnumerator StartPlay () {
		// bg
		BG.SetLocalScaleY(0f);
		BG.DOScaleY(1f, 0.3f / _playSpeed);
		BG.DOScaleY(0f, 0.2f)
			.SetDelay(1.1f / _playSpeed)
			.SetEase(Ease.OutSine);

		// clip
		Clip.transform.SetLocalScale0();
		yield return new WaitForSeconds(0.1f / _playSpeed);
		Clip.transform.SetLocalScale1();
		Clip.ToMovie().play();

		yield return new WaitForSeconds(0.05f);

		SoundPlayer.PlayMusic(R.InGameSound.Clear, 0.8f);

		yield return new WaitForSeconds(3f);

		Destroy(gameObject);
	}
}

}
