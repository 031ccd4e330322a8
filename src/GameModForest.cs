/*
 * Builds and animates the forest deck's board scenery. DoInstall places a hill under the board,
 * then adds a bonfire, a rabbit bush, a bear bush and squirrels, each only if the owned deck lists
 * that effect and each driven by its own coroutine. Fireflies are added in every case. Card moves
 * can start flowers and flying squirrels, and a click on the fire plays its burn sequence with a
 * sound. Each looping coroutine ends after its next wait once the ceremony has started, and the
 * ceremony hook opens a hole in the hill, sinks the fire and adds a spotlight.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GAFInternal.Core;
using UnityEngine;

namespace Solitaire
{
	public class GameModForest : GameMod
	{
		/// <summary>
		/// Static, so one URL is shared by all instances; Awake queues it for loading before any
		/// click can play it.
		/// </summary>
		private static readonly AudioUrl _seFireBurst = NewSE("Forest_SoundEff_Fire_Burst");

		/// <summary>
		/// Local z depths that layer the pieces placed on the hill, bushes and board.
		/// </summary>
		private const float _zGafObj = -3f;
		private const float _zBearBush = -2f;
		private const float _zTreeSquirrel = -2f;
		private const float _zFlyingSquirrel = 39f;
		private const float _zFire = -1f;
		private const float _zFireFly = -5f;
		private const float _zCeremonyHole = 3f;
		private const float _zCeremony = 42f;

		public GameObject PrefabHill;
		public GAFBaseClip PrefabFire;
		public GAFBaseClip PrefabBush;
		public GAFBaseClip PrefabRabbit;
		public GameObject PrefabBearBush;
		public GAFBaseClip PrefabBear;
		public GAFBaseClip PrefabBeareyes;
		public GAFBaseClip PrefabFlower1;
		public GAFBaseClip PrefabFlower2;
		public GAFBaseClip PrefabFireFly;
		public GAFBaseClip PrefabCenterHole;
		public GameObject PrefabSpotLight;
		public GAFBaseClip PrefabTreeSquirrel;
		public GAFBaseClip PrefabFlyingSquirrel1, PrefabFlyingSquirrel2;

		private GameObject _hill;

		private GAFBaseClip _fire;

		private GAFBaseClip _bush;
		private GAFBaseClip _rabbit;

		private GameObject _bearBush;
		private GAFBaseClip _bearEyes;
		private GAFBaseClip _bear;

		private GAFBaseClip _fireFly;
		private GAFBaseClip _squirrel1, _squirrel2;

		/// <summary>
		/// Cached from HasEffect once in DoInstall, and read afterwards by the move handler, Update
		/// and the flower and ceremony coroutines.
		/// </summary>
		private bool _hasFire, _hasRabbit, _hasBear, _hasFlower, _hasSquirrel;

		/// <summary>
		/// Filled on the first PlayFlower run only and replayed on later runs; which flowers it
		/// holds depends on the rabbit and bear flags.
		/// </summary>
		private List<GAFBaseClip> _flowers = new List<GAFBaseClip>();
		/// <summary>
		/// Busy flags that make a second PlayFlower or FlyingSquirrel call exit at once while one
		/// is still running.
		/// </summary>
		private bool _isFlowering;
		private bool _isFlyingSquirrel;
		/// <summary>
		/// Set and cleared by fire animation triggers; while it is true, Update ignores clicks.
		/// </summary>
		private bool _isBurning;

		public override DeckId Id
		{ get { return DeckId.Forest; } }

		private static AudioUrl NewSE(string name)
		{
			return NewSE(name, DeckId.Forest);
		}

		private void Awake()
		{
			LoadSE(_seFireBurst);
		}

		protected override void DoInstall()
		{
			_hill = PrefabHill.InstantiateToParent(GM.Board.transform);
			// The hill sits at z 40, behind the pieces placed on it at negative local z.
			_hill.AddComponent<FXGround>().TallOffsetYOnResult = -1.2f;
			_hill.transform.SetLocalPosZ(40f);

			_hasFire = HasEffect("forest_effect_bonfire");
			if (_hasFire)
				StartCoroutine(PlayFire());

			_hasRabbit = HasEffect("forest_effect_rabbit");
			if (_hasRabbit)
			{
				_bush = PrefabBush.InstantiateToParent<GAFBaseClip>(_hill.transform);
				_bush.transform.SetLocalPosZ(_zGafObj);
				StartCoroutine(PlayRabbit());
			}

			_hasBear = HasEffect("forest_effect_bear");
			if (_hasBear)
			{
				_bearBush = PrefabBearBush.InstantiateToParent(_hill.transform);
				_bearBush.transform.localPosition = new Vector3(0, 0.58f, _zBearBush);
				StartCoroutine(PlayBear());
			}

			_hasSquirrel = HasEffect("forest_effect_squirrel");
			if(_hasSquirrel)
			{
				// Two squirrel coroutines: one loops on the fixed tree squirrels, the other runs a
				// single flight now; further flights come from card moves.
				StartCoroutine(TreeSquirrel());
				StartCoroutine(FlyingSquirrel());
			}

			StartCoroutine(PlayFireFly());

			_hasFlower = HasEffect("forest_effect_flower");
			// The listener holds only OnMove, so moves are the only core events this mod reacts
			// to.
			Core.AddEventListener(new GameCoreEventListenerWithAction
			{
				OnMove = OnCardMove,
			});			
		}

		private void OnCardMove(MoveCommand command)
		{
			var move = command.Move;

			// Flowers play only when CardHelper.IsFound accepts the move's target.
			if (_hasFlower && CardHelper.IsFound(move.To))
				StartCoroutine(PlayFlower());

			// The 0.25 argument weights this flip; a flight already running makes the new
			// coroutine exit at once.
			if(_hasSquirrel && Sample.FlipACoin(0.25f))
				StartCoroutine(FlyingSquirrel());
		}

		public override void OnCeremonyAnimInit(GameObject inst, WinningCeremonyEffect effectDef)
		{
			StartCoroutine(CenterHole());
			// Pushes the ceremony animation to z 42, just behind the hill at 40.
			inst.transform.SetLocalPosZ(_zCeremony);
			SpotLight(inst.transform.parent);
		}

		public void SpotLight(Transform parent)
		{
			StartCoroutine(PlaySpotLight(parent));
		}

		private IEnumerator PlaySpotLight(Transform parent)
		{
			// The spotlight appears three seconds after the ceremony animation starts, under that
			// animation's parent.
			yield return new WaitForSeconds(3f);
			var light = PrefabSpotLight.InstantiateToParent(parent);
			light.transform.SetLocalPosY(8);
		}

		private IEnumerator TreeSquirrel()
		{
			var sq1 = PrefabTreeSquirrel.InstantiateToParent<GAFBaseClip>(_hill.transform);
			sq1.transform.localPosition = new Vector3(3.41f, 0.82f, _zTreeSquirrel);
			sq1.transform.SetLocalAngleY(180);

			var sq2 = PrefabTreeSquirrel.InstantiateToParent<GAFBaseClip>(_hill.transform);
			sq2.transform.localPosition = new Vector3(-3.32f, 0.68f, _zTreeSquirrel);

			while (true)
			{
				// The ceremony check comes after the wait and the play, so one more squirrel can
				// play after the ceremony begins.
				yield return new WaitForSeconds(Random.Range(3f, 10f));

				if(Sample.FlipACoin())
					sq1.ToMovie().gotoAndPlay(0);
				else
					sq2.ToMovie().gotoAndPlay(0);

				if (_isCeremonyStart)
					yield break;
			}
		}

		private IEnumerator FlyingSquirrel()
		{
			if (_isFlyingSquirrel)
				yield break;
			_isFlyingSquirrel = true;
			// Both flying squirrels are created lazily under the board, hidden, and reused for
			// every later flight.
			if(_squirrel1 == null)
			{
				_squirrel1 = PrefabFlyingSquirrel1.InstantiateToParent<GAFBaseClip>(GM.Board.transform);
				_squirrel1.SetGOActive(false);
			}
			if (_squirrel2 == null)
			{
				_squirrel2 = PrefabFlyingSquirrel2.InstantiateToParent<GAFBaseClip>(GM.Board.transform);
				_squirrel2.SetGOActive(false);
			}

			float duration = Random.Range(3f, 5f);
			// A flight spans from one unit past the right edge to one unit past the left edge,
			// with each end's height drawn from two units above the bottom to one unit below the
			// top.
			float startX = GameBoardBound.Right + 1f;
			float startY = Random.Range(GameBoardBound.Bottom + 2f, GameBoardBound.Top - 1f);
			float endX = GameBoardBound.Left - 1f;
			float endY = Random.Range(GameBoardBound.Bottom + 2f, GameBoardBound.Top - 1f);
			var tr = !Sample.FlipACoin() ? _squirrel2.transform : _squirrel1.transform;
			tr.SetGOActive(true);
			Vector2 startPos, endPos;
			// This flip picks the direction. The reverse swaps the endpoints and turns the
			// squirrel 180 degrees on Y to face the other way.
			if (Sample.FlipACoin())
			{
				startPos = new Vector2(startX, startY);
				endPos = new Vector2(endX, endY);
				tr.SetLocalAngleY(0);
			}
			else
			{
				startPos = new Vector2(endX, endY);
				endPos = new Vector2(startX, startY);
				tr.SetLocalAngleY(180);
			}
			// Vector2.Angle is unsigned, between 0 and 180 degrees from straight up. For example,
			// a flat flight from (9,3) to (-9,3) gives a direction of (-18,0) and an angle of 90.
			float angle = Vector2.Angle(new Vector2(0, 1), endPos - startPos);
			tr.SetLocalAngle(angle);
			tr.localPosition = startPos.To3(_zFlyingSquirrel);
			tr.SetLocalScaleXY(Random.Range(0.3f, 1f));
			tr.DOLocalMoveXY(endPos, duration).SetEaseLinear();
			// The wait matches the linear tween, so the squirrel is hidden and the flag cleared
			// just as it reaches the far side.
			yield return new WaitForSeconds(duration);
			tr.SetGOActive(false);
			_isFlyingSquirrel = false;
		}

		private IEnumerator CenterHole()
		{

			// Shows the hill's Mask child before the hole opens.
			var mask = _hill.transform.FindChild("Mask");
			mask.SetGOActive(true);

			var hole = PrefabCenterHole.InstantiateToParent<GAFBaseClip>(_hill.transform);
			hole.transform.localPosition = new Vector3(-0.04f, 0.48f, _zCeremonyHole);
			// The hole stays hidden for one frame, then is shown and played from frame 0.
			hole.SetGOActive(false);
			yield return new WaitForEndOfFrame();

			hole.SetGOActive(true);
			hole.ToMovie().gotoAndPlay(0);

			yield return new WaitForSeconds(0.8f);

			// After 0.8 seconds the fire moves down two units over 0.6 seconds, relative to its
			// current spot.
			if (_hasFire)
				_fire.transform.DOLocalMoveY(-2f, 0.6f).SetRelative();
		}

		private IEnumerator PlayFireFly()
		{
			_fireFly = PrefabFireFly.InstantiateToParent<GAFBaseClip>(_hill.transform);
			_fireFly.transform.localPosition = new Vector3(0f, 0.9f, _zFireFly);
			while (true)
			{
				_fireFly.ToMovie().gotoAndPlay(0);
				yield return new WaitForSeconds(Random.Range(3f, 7f));
				// The fireflies replay every 3 to 7 seconds until the ceremony starts.
				if (_isCeremonyStart)
					yield break;
			}
		}

		private IEnumerator PlayFlower()
		{
			if (_isFlowering)
				yield break;
			_isFlowering = true;

			if(_flowers.Count == 0)
			{
				var flower1 = PrefabFlower1.InstantiateToParent<GAFBaseClip>(_hill.transform);
				// The hill flower always exists. Two more are added on the rabbit bush and two
				// half-size ones on the bear bush, only when those effects are present.
				flower1.transform.localPosition = new Vector3(-0.05f, 0.55f, -1.01f);
				_flowers.Add(flower1);

				if(_hasRabbit)
				{
					var flower1b = PrefabFlower2.InstantiateToParent<GAFBaseClip>(_bush.transform);
					flower1b.transform.localPosition = new Vector3(3.19f, 0.13f, -0.01f);

					var flower1c = PrefabFlower2.InstantiateToParent<GAFBaseClip>(_bush.transform);
					flower1c.transform.localPosition = new Vector3(-2.82f, -0.01f, -0.01f);

					_flowers.Add(flower1b);
					_flowers.Add(flower1c);
				}

				if(_hasBear)
				{
					var scale = new Vector3(0.5f, 0.5f, 1f);
					var flower2a = PrefabFlower2.InstantiateToParent<GAFBaseClip>(_bearBush.transform);
					flower2a.transform.localPosition = new Vector3(-2.17f, 0.03f, -0.01f);
					flower2a.transform.localScale = scale;

					var flower2b = PrefabFlower2.InstantiateToParent<GAFBaseClip>(_bearBush.transform);
					flower2b.transform.localPosition = new Vector3(2.19f, -0.08f, -0.01f);
					flower2b.transform.localScale = scale;

					_flowers.Add(flower2a);
					_flowers.Add(flower2b);
				}
			}

			// Waits a frame so newly created clips exist before all of them replay together; the
			// busy flag stays set 1.2 seconds more.
			yield return new WaitForEndOfFrame();
			foreach (var flower in _flowers)
				flower.ToMovie().gotoAndPlay(0);
			yield return new WaitForSeconds(1.2f);

			_isFlowering = false;
		}

		private IEnumerator PlayFire()
		{
			_fire = PrefabFire.InstantiateToParent<GAFBaseClip>(_hill.transform);
			_fire.transform.localPosition = new Vector3(0f, 0.6f, _zFire);
			// Waits a frame before starting the steady loop on the new clip.
			yield return new WaitForEndOfFrame();
			_fire.ToMovie().PlayLoopSequence("steady");
			// The GAF frame triggers mark the burn animation: frame 8 blocks clicks, and frame 21
			// reopens them and returns the fire to its steady loop.
			_fire.addTrigger(x => { _isBurning = true; }, 8);
			_fire.addTrigger(x => { _isBurning = false; x.ToMovie().PlayLoopSequence("steady"); }, 21);
		}

		private IEnumerator PlayRabbit()
		{
			// Each entry pairs a start point with the point the rabbit tweens to; flipped entries
			// turn the rabbit 180 degrees on Y.
			var positions = new RabbitPos[]
			{
				new RabbitPos(2.80f, 0.14f, 2.4f, 0.50f),
				new RabbitPos(3.50f, 0.12f, 3.5f, 0.67f, true),
				new RabbitPos(-2.43f, -0.03f, -2f, 0.37f, true),
				new RabbitPos(-3.08f, -0.057f, -3.08f, 0.48f)
			};

			_rabbit = PrefabRabbit.InstantiateToParent<GAFBaseClip>(_bush.transform);
			var rabbitTr = _rabbit.transform;
			rabbitTr.SetLocalPosZ(0.1f);

			while (true)
			{
				var pos = positions.Random();
				rabbitTr.SetLocalPosXY(pos.StartPos);
				rabbitTr.SetLocalAngleY(pos.IsFlip ? 180 : 0);
				// The rabbit moves out in 0.2 seconds, stays for 2 to 5 seconds, moves back, and
				// pauses 3 to 7 seconds before the next random spot.
				rabbitTr.DOLocalMoveXY(pos.EndPos, 0.2f);
				yield return new WaitForSeconds(Random.Range(2f, 5f));
				rabbitTr.DOLocalMoveXY(pos.StartPos, 0.2f);
				yield return new WaitForSeconds(Random.Range(3f, 7f));

				if (_isCeremonyStart)
					yield break;
			}
		}

		private IEnumerator PlayBear()
		{
			var positions = new BearPos[]
			{
				new BearPos(-2f, 0),
				new BearPos(2f, 0, true)
			};

			_bearEyes = PrefabBeareyes.InstantiateToParent<GAFBaseClip>(_bearBush.transform);
			var bearEyesTr = _bearEyes.transform;
			bearEyesTr.SetLocalPosZ(-0.1f);

			_bear = PrefabBear.InstantiateToParent<GAFBaseClip>(_bearBush.transform);
			var bearTr = _bear.transform;
			bearTr.SetLocalPosZ(0.1f);
			bearTr.SetGOActive(false);

			yield return new WaitForEndOfFrame();
			while (true)
			{
				// Per cycle, the eyes show at a random side for three seconds and are hidden, then
				// the bear plays at that same spot and mirroring.
				var pos = positions.Random();
				_bearEyes.SetGOActive(true);
				bearEyesTr.transform.SetLocalPosXY(pos.Pos);
				bearEyesTr.transform.SetLocalAngleY(pos.IsFlip ? 180 : 0);
				_bearEyes.ToMovie().gotoAndPlay(0);
				yield return new WaitForSeconds(3f);
				_bearEyes.SetGOActive(false);

				bearTr.SetGOActive(true);
				bearTr.SetLocalPosXY(pos.Pos);
				bearTr.SetLocalAngleY(pos.IsFlip ? 180 : 0);
				_bear.ToMovie().gotoAndPlay(0);
				yield return new WaitForSeconds(Random.Range(3f, 6f));

				if (_isCeremonyStart)
					yield break;
			}
		}

		private void LoopTouch()
		{
			// Only a touch within a 0.8 square around the fire counts; a fire already in its burn
			// sequence is left alone.
			if (GameCamerasHelper.HasWorldTouchInsideSquare(_fire.transform, 0.8f))
			{
				var movie = _fire.ToMovie();
				if (movie.GetCurrentSequenceName() == "burn")
					return;
				movie.PlayOnceSequence("burn");
				SoundPlayer.PlaySE(_seFireBurst);
			}
		}

		private void Update()
		{
			// Clicks reach LoopTouch only in the play state, before the ceremony, with a fire
			// present and not burning, and on the frame the primary button goes down.
			if (!GM.Fsm.IsPlay())
				return;

			if (_isCeremonyStart)
				return;

			if (!_hasFire)
				return;

			if (_isBurning)
				return;

			if (!Input.GetMouseButtonDown(0))
				return;

			LoopTouch();
		}

		/// <summary>
		/// One rabbit route: the start and end points, plus whether the rabbit faces the other way.
		/// </summary>
		private struct RabbitPos
		{
			public Vector2 StartPos, EndPos;
			public bool IsFlip;
			public RabbitPos(float startX, float startY, float endX, float endY, bool isFlip = false)
			{
				StartPos = new Vector2(startX, startY);
				EndPos = new Vector2(endX, endY);
				IsFlip = isFlip;
			}
		}

		/// <summary>
		/// One bear spot: its position and whether the bear faces the other way.
		/// </summary>
		private struct BearPos
		{
			public Vector2 Pos;
			public bool IsFlip;
			public BearPos(float x, float y, bool isFlip = false)
			{
				Pos = new Vector2(x, y);
				IsFlip = isFlip;
			}
		}

	}
}
