/*
 * Animates the coming-soon page of deck details and offers one call-to-action button. Awake picks
 * the update button when Check.HasUpdate is set and the like button otherwise. OnEnable starts a
 * looping coffee bubble tween tagged with this component and the blink coroutine, and OnDisable
 * kills the tagged tweens. Tapping Jack interrupts the blink with a random face.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Solitaire.ServerApi;
using UnityEngine;

namespace Solitaire
{
	public class DeckDetailContentComingSoon : MonoBehaviour
	{
		public UILabel Text;
		public GameObject LikeButton;
		public GameObject UpdateButton;
		public UIWidget Jack;
		public UI2DSprite Face;
		public Sprite FaceDefaultEyeOn;
		public Sprite FaceDefaultEyeOff;
		public Sprite[] FaceSprites;
		public UI2DSprite CoffeeBubble;

		void TweenCoffeeBubble()
		{
			var tr = CoffeeBubble.transform;
			// The id lets OnDisable kill this sequence. Each 1.5 s pass moves the bubble by (-15,
			// 30), shrinks it to 0.6 and fades it out, and the pass repeats without end.
			var seq = DOTween.Sequence().SetId(this);
			seq.Append(tr.DOLocalMove(new Vector2(-15, 30), 1.5f).SetRelative().SetEaseLinear());
			seq.Join(tr.DOScale(new Vector3(0.6f, 0.6f, 1), 1.5f).SetEaseLinear());
			seq.Join(CoffeeBubble.DOFadeOut(1.5f).SetEaseLinear());
			seq.SetLoops(-1);
		}

		/// <summary>
		/// One cycle lasts 7.2 s: four rounds of eyes open for 1 s and shut for 0.2 s (4.8 s), then
		/// open for 2 s, then two quick 0.1 s blinks (0.4 s).
		/// </summary>
		IEnumerator CoroutineJackEyeOnOff()
		{
			while (true)
			{
				for (var i = 0; i != 4; ++i)
				{
					Face.sprite2D = FaceDefaultEyeOn;
					yield return new WaitForSeconds(1f);
					Face.sprite2D = FaceDefaultEyeOff;
					yield return new WaitForSeconds(0.2f);
				}
				Face.sprite2D = FaceDefaultEyeOn;
				yield return new WaitForSeconds(2f);
				for (var i = 0; i != 2; ++i)
				{
					Face.sprite2D = FaceDefaultEyeOff;
					yield return new WaitForSeconds(0.1f);
					Face.sprite2D = FaceDefaultEyeOn;
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
		/// <summary>
		/// Shows a random face for 0.5 s, then restarts the blink loop from the beginning of its
		/// cycle.
		/// </summary>
		IEnumerator CoroutineJackWeirdFaceAndRestore()
		{
			Face.sprite2D = FaceSprites.Random();
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(CoroutineJackEyeOnOff());
		}

		void Awake()
		{
			if (Check.HasUpdate)
			{
				SwitchToUpdateButton();
			}
			else
			{
				SwitchToLikeButton();
			}
			Jack.SetOnClick(OnClickJack);
			LikeButton.SetOnClick(Urls.OpenFacebook);
			UpdateButton.SetOnClick(Urls.OpenStore);
		}
		void OnEnable()
		{
			Face.sprite2D = FaceDefaultEyeOn;
			TweenCoffeeBubble();
			StartCoroutine(CoroutineJackEyeOnOff());
		}
		void OnDisable()
		{
			DOTween.Kill(this, false);
		}
		void SwitchToUpdateButton()
		{
			// Skipped when the button is already shown, so its click-me tween isn't restarted.
			// DOKill clears any earlier tween on the button before the new one starts.
			if (UpdateButton.activeSelf) return;
			NGUIExtensionMethods.TryFill(Text, GameText.Get("deckdetail_check_update"), true);
			UpdateButton.SetActive(true);
			UpdateButton.transform.DOKill();
			DOTweenCustom.ClickMe(UpdateButton.transform);
			LikeButton.SetActive(false);
		}
		void SwitchToLikeButton()
		{
			if (LikeButton.activeSelf) return;
			NGUIExtensionMethods.TryFill(Text, GameText.Get("deckdetail_facebook_like"), false);
			LikeButton.SetActive(true);
			LikeButton.transform.DOKill();
			DOTweenCustom.ClickMe(LikeButton.transform);
			UpdateButton.SetActive(false);
		}
		void OnClickJack()
		{
			// Stops the running blink loop or random face first, so two coroutines don't set the
			// face at once.
			StopAllCoroutines();
			StartCoroutine(CoroutineJackWeirdFaceAndRestore());
		}
	}
}
