/*
 * Plays a one-shot condiment spray. Play starts a coroutine that randomizes the stain and shoot
 * roots and spawns a shoot clip whose tint comes from a coin flip. After 0.5 seconds it spawns the
 * ketchup or mustard stain that matches the tint, and three seconds later it destroys this
 * GameObject.
 */
using System.Collections;
using GAFInternal.Core;
using UnityEngine;

namespace Solitaire
{
	public class FXDeckHotDogSpray : MonoBehaviour
	{
		private const float _shootDuration = 0.5f;

		public Transform StainRoot;
		public Transform ShootRoot;
		public GAFBaseClip PrefabShoot;
		public GAFBaseClip PrefabStainKetchup;
		public GAFBaseClip PrefabStainMustard;

		public void Play()
		{
			StartCoroutine(PlayCoroutine());
		}

		private void SetRootPos()
		{
			float scale = Random.Range(0.9f, 1.4f);
			bool flip = Sample.FlipACoin();
			// A negative x scale mirrors the stain horizontally. For example, a scale of 1.2 with
			// flip set gives a local scale of (-1.2, 1.2).
			StainRoot.transform.SetLocalScale(scale * (flip ? -1 : 1), scale);
			ShootRoot.SetLocalAngle(Random.Range(-10f, 20f));
		}

		private void PlayShoot(bool ketchup)
		{
			var shoot = PrefabShoot.InstantiateToParent<GAFBaseClip>(ShootRoot);
			shoot.transform.SetLocalPosZ(0.01f);
			shoot.SetTint(ColorHelper.ToColorFromHex(ketchup ? 0xf23127 : 0xff8600));
		}

		private IEnumerator PlayCoroutine()
		{
			SetRootPos();

			bool ketchup = Sample.FlipACoin();

			PlayShoot(ketchup);

			yield return new WaitForSeconds(_shootDuration);

			if(ketchup)
				PrefabStainKetchup.InstantiateToParent<GAFBaseClip>(StainRoot);
			else
				PrefabStainMustard.InstantiateToParent<GAFBaseClip>(StainRoot);

			yield return new WaitForSeconds(3f);

			Stop();
		}

		private void Stop()
		{
			StopAllCoroutines();
			this.DestroyGO();
		}
	}
}
