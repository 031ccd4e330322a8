/*
 * Plays an animated winning ceremony. The layout struct works out where a holder object starts on
 * the board, and where and at what scale it ends, from the screen aspect and the effect's own
 * offsets. Play is a coroutine that builds a mover with a root child under the board and
 * instantiates the effect under the root. It then waits through the effect's delay and duration
 * and calls TweenForResult, which slides the mover to EndPos and scales the root. TweenForResult
 * can also be called early, and its guard lets it run only once.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
	public struct AnimCeremonyLayout
	{
		public Vector2 MoveOffset;
		public Vector2 MoveOffsetAdjusted;
		public Vector2 StartPos;
		public Vector2 StartPosAdjusted;
		public float StartScale;
		public float EndScale;

		/// <summary>
		/// Tall screens start at the bottom edge of the camera view and end at scale 0.95. Wide
		/// screens start half a unit lower, begin at scale 1.3 and settle at EndScaleWide, or at
		/// 1.1 when that is zero. FixedScale keeps both scales at 1.
		/// </summary>
		public AnimCeremonyLayout(ScreenAspect aspect, PrefabEffect effect)
		{
			MoveOffset = CalculateMoveOffset(aspect);

			StartPos = new Vector3(GameBoardBound.CenterX, -GameCameras.World.orthographicSize, -1);
			StartScale = 1f;
			EndScale = 1f;
			if (ScreenAspectHelper.IsTall(aspect))
			{
				MoveOffsetAdjusted = MoveOffset + effect.MoveOffsetTall;
				StartPosAdjusted = StartPos + effect.StartOffsetTall;

				if (!effect.FixedScale)
				{
					EndScale = 0.95f;
				}
			}
			else
			{
				MoveOffsetAdjusted = MoveOffset + effect.MoveOffsetWide;

				StartPos.y -= 0.5f;
				StartPosAdjusted = StartPos + effect.StartOffsetWide;

				//変化させない演出もあるため
				if (!effect.FixedScale)
				{
					StartScale = 1.3f;
					//指定がない場合 1.1f
					if (effect.EndScaleWide != 0f)
					{
						EndScale = effect.EndScaleWide;
					}
					else
					{
						EndScale = 1.1f;
					}
				}
			}
		}

		/// <summary>
		/// EndPos adds the adjusted offset to the unadjusted StartPos, so the effect's start offset
		/// changes only where the mover begins, not where it ends.
		/// </summary>
		public Vector2 EndPos => StartPos + MoveOffsetAdjusted;

		public static Vector2 CalculateMoveOffset(ScreenAspect aspect)
		{
			var cam = GameCameras.World;
			if (ScreenAspectHelper.IsTall(aspect))
			{
				// On tall screens the mover goes up by 42.5% of the view height; with
				// orthographicSize 5 the view is 10 high and the offset is (0, 4.25).
				var moveOffsetY = cam.orthographicSize * 2f * 0.425f;
				return new Vector2(0f, moveOffsetY);
			}
			else
			{
				// On wide screens the mover goes left by half the view width plus the board's
				// center X; a width of 16 and CenterX 1 give x = -8 - 1 = -9.
				var moveX = -cam.OrthoWidth() / 2f - GameBoardBound.CenterX;
				return new Vector2(moveX, 0);
			}
		}
	}

	public class AnimCeremonyPlayer : ICeremonyPlayer
	{
		readonly GameManager _gm;
		Transform _root;
		Transform _mover;
		WinningCeremonyEffect _curEffect;
		AnimCeremonyLayout _layout;
		FXFirework _firework;

		public AnimCeremonyPlayer(GameManager gm)
		{
			_gm = gm;
		}

		public bool IsTweenedForResult { get; private set; }

		public IEnumerator Play(CeremonyKey ceremonyKey, GameMod mod, ScreenAspect aspect)
		{
			_curEffect = R.DeckLoad.Ceremony(ceremonyKey);
			// When the key has no ceremony data, Play ends before any object is created.
			if (_curEffect == null) yield break;

			_layout = new AnimCeremonyLayout(aspect, _curEffect.Prefab);

			// ceremonyの大きさに応じて移動かズームを行うのでmoverを挟む
			_mover = new GameObject("CeremonyMover").transform;
			_mover.parent = _gm.Board.transform;

			// 適当な位置に持っていて、そのまま移動させる
			_root = new GameObject("CeremonyParent").transform;
			_root.parent = _mover;

			// Scale goes on the root and position on the mover, so TweenForResult can tween the
			// two independently.
			_root.SetLocalScale(_layout.StartScale);
			_mover.SetLocalPosXY(_layout.StartPosAdjusted);

			var prefab = CeremonyNext.GetEffectPrefab(ceremonyKey);
			var effect = _curEffect.Instantiate(prefab, _root);
			if (effect == null) yield break;

			// 画面左上を基準として効果を持っていく
			var t = effect.transform;
			var topLeft = DesignRes.Tall;
			// Starting from the tall design resolution, x is negated and halved; a width of 720
			// puts x at -360, while y keeps the full height.
			topLeft.x = -topLeft.x / 2f;      // 幅はバランスをとるため半分開始で設置
			t.MoveLocalPos(topLeft);

			AnimCeremonySoundPlayer.PlayBGMAndSE(ceremonyKey.DeckItemKey);
			ChangeBGColor(_curEffect);
			// The 0.8s wait matches the background colour fade started just above.
			yield return new WaitForSeconds(0.8f);

			if (ScreenAspectHelper.IsTall(aspect) && !_curEffect.IgnoreFirework)
			{
				PlayFirework();
			}

			if (_gm.Mod != null)
			{
				_gm.Mod.OnCeremonyAnimInit(effect, _curEffect);
			}

			if (_curEffect.DelayTime > 0f)
			{
				yield return new WaitForSeconds(_curEffect.DelayTime);
			}

			// The effect is shown only after the mod hook has run and DelayTime has passed.
			effect.SetActive(true);

			CeremonyMessageSelector.PlaySelected(ceremonyKey, _root);

			yield return new WaitForSeconds(_curEffect.Duration);
			TweenForResult();
		}

		public void TweenForResult()
		{
			// The guard stops a manual early call and the call at the end of Play from tweening
			// twice. It also does nothing before Play has built the mover.
			if (IsTweenedForResult || _mover == null) return;
			IsTweenedForResult = true;

			_mover.DOLocalMoveXY(_layout.EndPos, 1f).SetDelay(0.05f);
			_root.DOScaleXY(_layout.EndScale, 1f).SetDelay(0.05f);

			if (_firework != null)
			{
				_firework.Stop();
			}
		}

		void ChangeBGColor(WinningCeremonyEffect effect)
		{
			if (!effect.UseBGColor) return;

			_gm.MainCamera.DOColor(effect.BGColor, 0.8f);
		}

		void PlayFirework()
		{
			_firework = R.InGame.InstantiateFXFirework();
			// The local position is set before reparenting with worldPositionStays false, so it is
			// kept as the offset inside the root. Fireworks only play on tall screens, where the
			// root starts at scale 1, so negating the mover's y cancels the mover's height.
			_firework.transform.localPosition = new Vector3(0f, -_mover.localPosition.y, 50f);
			_firework.transform.SetParent(_root, false);
		}
	}
}
