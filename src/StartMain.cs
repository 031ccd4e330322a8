/*
 * Drives the boot scene. A coroutine applies the saved orientation, shows a splash sprite from
 * streaming assets, runs Init, and then loads the game scene, waiting a frame between steps.
 */
using System.Collections;
using UnityEngine;

namespace Solitaire
{
	public class StartMain : MonoBehaviour
	{
		public Init _init;
		public UI2DSprite _splash;

		void Start()
		{
			StartCoroutine(CoroutineInit());
		}

		IEnumerator CoroutineInit()
		{
			ScreenOrientationManager.ApplyUserSettings();

			yield return CoroutineConst.WaitForEndOfFrame;

			SetSplashScreen();

			yield return CoroutineConst.WaitForEndOfFrame;

			_init.Initialize();

			yield return CoroutineConst.WaitForEndOfFrame;

			yield return new WaitForSeconds(0.1f);

			GoToGame();
		}

		void SetSplashScreen()
		{
			var www = new WWW(StreamingPath.GetSplashPath());
			do {} while (!www.isDone);

			var tex = www.texture;
			www.Dispose();
			// If no texture loads, the splash keeps whatever sprite it already had.
			if (tex == null)
			{
				return;
			}

			var rect = new Rect(0, 0, tex.width, tex.height);
			var pivot = new Vector2(0.5f, 0.5f);
			// Uses the whole texture with a centred pivot at 100 pixels per unit.
			var sprite = Sprite.Create(tex, rect, pivot, 100f);

			_splash.sprite2D = sprite;
		}

		void GoToGame()
		{
			SceneLoader.LoadGame();
		}
	}
}
