/*
 * Runs the shared flow for card and object ceremonies. A base coroutine creates a root at the
 * board center and asks the subclass for its end layout, then lets it prepare and play. Half a
 * second later it starts the ceremony music, and after 4.5 more seconds it tweens the root to its
 * end position and scale. The layout struct supplies those end values for each aspect, and frame
 * smoothing is switched on while Play runs.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
	public struct CardAndObjectCeremonyLayout
	{
		public readonly Vector2 EndPos;
		public readonly float EndScale;

		public CardAndObjectCeremonyLayout(Vector2 endPos, float endScale)
		{
			EndPos = endPos;
			EndScale = endScale;
		}

		public const float FinalTallY = 2.2f;
		public const float FinalWideX = -3f;

		public static CardAndObjectCeremonyLayout MakeCard(ScreenAspect aspect, bool isDefault)
		{
			// Only the default card ceremony on a tall screen ends at full scale, halfway up the
			// board; every other card case uses the object layout.
			if (isDefault && ScreenAspectHelper.IsTall(aspect))
			{
				return new CardAndObjectCeremonyLayout(
					new Vector2(0f, GameBoardBound.Height / 2f),
					1f);
			}
			return MakeObject(aspect);
		}

		public static CardAndObjectCeremonyLayout MakeObject(ScreenAspect aspect)
		{
			if (ScreenAspectHelper.IsTall(aspect))
			{
				return new CardAndObjectCeremonyLayout(
					new Vector2(0f, FinalTallY),
					0.75f);
			}
			else
			{
				return new CardAndObjectCeremonyLayout(
					new Vector2(FinalWideX, 0f),
					0.8f);
			}
		}
	}

	public abstract class CardAndObjectCeremonyPlayer : ICeremonyPlayer
	{
		readonly GameManager _gm;
		protected Transform Root;
		protected GameBoard Board => _gm.Board;
		CardAndObjectCeremonyLayout _layout;

		FpsSmooth _fpsSmooth;

		public CardAndObjectCeremonyPlayer(GameManager gm)
		{
			_gm = gm;
		}

		~CardAndObjectCeremonyPlayer()
		{
			_fpsSmooth.Off();
		}

		public bool IsTweenedForResult { get; private set; }

		protected abstract CardAndObjectCeremonyLayout MakeLayout(CeremonyKey key, ScreenAspect aspect);
		protected abstract void DoPlay(CeremonyKey key, GameMod mod);

		protected virtual void PreparePlay() { }

		/// <summary>
		/// Subclass hooks run in the order MakeLayout, PreparePlay, then DoPlay after a zero-second
		/// wait that yields to a later frame.
		/// </summary>
		public IEnumerator Play(CeremonyKey key, GameMod mod, ScreenAspect aspect)
		{
			_fpsSmooth.On();

			Root = new GameObject("CeremonyParent").transform;
			Root.SetParent(Board.transform);
			Root.SetLocalPosXY(GameBoardBound.Center);

			_layout = MakeLayout(key, aspect);

			PreparePlay();
			yield return new WaitForSeconds(0f);
			DoPlay(key, mod);

			yield return new WaitForSeconds(0.5f);
			SoundPlayer.PlayMusicFadeOnSceneLoad(R.InGameSound.BgmCardAndObjCeremony, 0.8f);

			yield return new WaitForSeconds(4.5f);
			// If TweenForResult was called earlier, this call does nothing. Root is created before
			// the first yield, so early calls work once Play has started.
			TweenForResult();
			_fpsSmooth.Off();
		}

		public void TweenForResult()
		{
			if (IsTweenedForResult) return;
			IsTweenedForResult = true;

			Root.DOLocalMoveXY(_layout.EndPos, 1f).SetDelay(0.05f);
			Root.DOScaleXY(_layout.EndScale, 1f).SetDelay(0.05f);
		}
	}
}
