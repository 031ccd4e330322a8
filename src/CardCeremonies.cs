/*
 * A static table maps deck item keys to card animations built with DOTween that spread the game's
 * cards over the board. Play(cards, key) finds the entry, brings every card face up and active
 * with shadows off, then calls whichever of the entry's two delegates is set. Radius-taking
 * delegates get a radius worked out from the board bounds and screen shape. Most routines first
 * move each card to a starting spot, staggered by index or rank, then start a loop that queues its
 * next tween from its own completion callback, so the motion repeats with no end set. Sequences
 * made through Seq carry the card's transform as their DOTween id.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = System.Random;

namespace Solitaire
{
	public static class CardCeremonies
	{
		/// <summary>
		/// A full turn in radians; the circle routines split it into equal slices, for example 20
		/// slices of about 0.314 rad each.
		/// </summary>
		const float _2pi = 2 * Mathf.PI;
		
		/// <summary>
		/// Stagger per index step, so a card at index 10 starts 0.2s after index 0.
		/// </summary>
		const float _waitTime = 0.02f;
		const float _moveDuration = 0.6f;
		
		/// <summary>
		/// Holds a key with exactly one delegate: each constructor sets the other delegate to null,
		/// and Play chooses which to call by checking which one is non-null.
		/// </summary>
		struct C
		{
			public delegate void Play(CardGO[] cards);
			public delegate void PlayRadius(CardGO[] cards, float radius);
			
			public readonly DeckItemKey Key;
			
			public readonly Play DoPlay;
			public readonly PlayRadius DoPlayRadius;
			
			public C(DeckId deckId, string itemId, Play doPlay)
			{
				Key = new DeckItemKey(deckId, itemId);
				DoPlay = doPlay;
				DoPlayRadius = null;
			}
			
			public C(DeckId deckId, string itemId, PlayRadius doPlay)
			{
				Key = new DeckItemKey(deckId, itemId);
				DoPlay = null;
				DoPlayRadius = doPlay;
			}
		}
		
		/// <summary>
		/// Searched from the start for the first entry whose key matches, so with a duplicate key
		/// only the first entry is ever played.
		/// </summary>
		static readonly C[] _ceremonies;
		
		public const string DefaultCeremonyItemId = "DEFAULT_CEREMONY";
		/// <summary>
		/// PlayDefaultCardCeremony plays this key, which the table links to PlayWindow.
		/// </summary>
		public static readonly DeckItemKey DefaultCeremonyKey = new DeckItemKey(Solitaire.DeckId.Default, DefaultCeremonyItemId);
		
		static CardCeremonies()
		{
			_ceremonies = new[]
			{
				new C(DeckId.Default, DefaultCeremonyItemId, PlayWindow),
				
				new C(DeckId.Default, "default_card_wave", PlayShake),
				new C(DeckId.Default, "default_card_snake", PlayCircle1),
				new C(DeckId.Default, "default_card_fountain", PlayCircle2),
				new C(DeckId.Default, "default_card_star", PlayStar),
				
				new C(DeckId.Default, "default_card_oldmaid", PlaySquareWithoutRotation),
				new C(DeckId.Default, "default_card_spinout", PlaySquareWithRotation),
				
				new C(DeckId.Default, "default_card_swindler", PlaySquareRotateAndCross),
				new C(DeckId.Default, "default_card_ring", PlayDoubleCircle)
			};
		}
		
		/// <summary>
		/// Same lookup as CanPlay, but reports a missing key without logging an error.
		/// </summary>
		public static bool Contains(DeckItemKey key)
		{
			return _ceremonies.Contains(x => x.Key == key);
		}
		
		static bool Play(CardGO[] cards, C ceremony)
		{
			for (var i = 0; i != cards.Length; ++i)
			{
				var card = cards[i];
				// Card i gets z = -100 + i, so index 0 sits at -100 and index 51 at -49; the order
				// of the cards in the array sets their depth order.
				card.transform.SetLocalPosZ(-100 + i);
				card.FaceUp();
				card.SetShowLeftShadow(false);
				card.SetShowTopShadow(false);
				card.SetGOActive(true);
			}
			
			// The radius delegate is checked first. The radius is half the board height minus 1 on
			// screens that are not tall, and half the width minus 0.5 on tall ones; a height of 10
			// gives 4.
			if (ceremony.DoPlayRadius != null)
			{
				var radius = !ScreenAspectHandler.IsTall() ? GameBoardBound.Height / 2 - 1 : GameBoardBound.Width / 2 - 0.5f;
				ceremony.DoPlayRadius(cards, radius);
				return true;
			}

			if (ceremony.DoPlay != null)
			{
				ceremony.DoPlay(cards);
				return true;
			}

			// When neither delegate is set, false is returned after the cards have already been
			// shown.
			Debug.LogError("no play function: " + ceremony.Key);
			return false;
		}
		
		public static bool CanPlay(DeckItemKey key)
		{
			var idx = Array.FindIndex(_ceremonies, x => x.Key == key);
			if (idx == -1)
			{
				Debug.LogError("ceremony not found: " + key);
				return false;
			}

			return true;
		}

		public static bool Play(CardGO[] cards, DeckItemKey key)
		{
			var idx = Array.FindIndex(_ceremonies, x => x.Key == key);
			if (idx == -1)
			{
				Debug.LogError("ceremony not found: " + key);
				return false;
			}

			return Play(cards, _ceremonies[idx]);
		}
		
		public static bool PlayDefaultCardCeremony(CardGO[] cards)
		{
			return Play(cards, DefaultCeremonyKey);
		}
		
		public static IEnumerable<DeckItemKey> EachDeckItemKey()
		{
			foreach (var ceremony in _ceremonies)
				yield return ceremony.Key;
		}
		

		/// <summary>
		/// Cards are looked up by key instead of by array order, because they are visited suit by
		/// suit from the highest rank down. A key missing from the dictionary makes the indexer
		/// throw KeyNotFoundException, and with duplicate keys the last card wins.
		/// </summary>
		static void PlayWindow(CardGO[] cards)
		{
			var dic = new Dictionary<CardKey, CardGO>();
			foreach (var card in cards)
				dic[card.Key] = card;

			var idx = 0;
			var waitTime = 0f;
			var z = -50f;
						
			foreach (var suit in CardHelper.EachSuit())
			{
				// Each suit gets one random value: 0.1 to 0.2, or -0.2 to -0.1, picked by a coin
				// flip.
				var bounce = !Sample.FlipACoin() ? UnityEngine.Random.Range(0.1f, 0.2f) : UnityEngine.Random.Range(-0.2f, -0.1f);
				
				foreach (var rank in CardHelper.EachRankReverse())
				{
					// z starts at -49.5 for the first card visited and rises by 0.5 for each card
					// after it.
					z += 0.5f;
					var card = dic[new CardKey(rank, suit)];
					card.transform.SetLocalPosZ(z); 
					// idx keeps counting across suits, so the third card of the first suit gets
					// 0.06, and every later suit adds 1 more through waitTime.
					card.gameObject.AddComponent<CardBounce>().Play(waitTime + 0.03f * idx, bounce);
					++idx;
				}

				waitTime += 1f;
			}
		}
		
		static void PlayShake(CardGO[] cards, Action<CardGO> afterStartPos)
		{
			var startPos = new Vector2(-7, -3.5f);
			for (var i = 0; i != cards.Length; ++i)
			{
				var card = cards[i]; 
				var trans = card.transform;
				// Grid cell from rank and suit: rank index 2 and suit index 1 give (-7 + 2.2, -3.5
				// + 1.6) = (-4.8, -1.9).
				var xy = startPos + new Vector2(card.RankIndex() * 1.1f, card.SuitIndex() * 1.6f);
				MoveDelayedAccordingToIndex(trans, i, xy).OnComplete(() =>
				{
					// Once it arrives, the card bobs 2 units above its cell and back every 0.7s,
					// with no end set.
					trans.DOLocalMoveY(xy.y + 2, 0.7f).SetEase(Ease.InOutSine).SetLoopsYoyoForever();
					afterStartPos.CheckAndCall(card);
				});
			}
		}
		public static void PlayShake(CardGO[] cards) { PlayShake(cards, null); }
		
		public static void PlayShakeAndTurnOver(CardGO[] cards)
		{
			PlayShake(cards, card =>
			{
				var trans = card.transform;
				// Each card repeats a 0.3s flip followed by a 0.5s pause, with no end set.
				TurnOver(card, trans, 0.3f).AppendInterval(0.5f).SetLoops(-1);
			});
		}
		
		public static void PlayCircle1(CardGO[] cards, float radius)
		{
			for (var i = 0; i != cards.Length; ++i)
			{
				var card = cards[i];
				var trans = card.transform;
				var pos = GetCirclePos(radius, i, _2pi / 20);
				
				// The card moves to slot i of 20, then waits i * 0.02s before its loop starts.
				// Slots repeat every 20 indices because the angle wraps.
				var seq = Seq(trans).Append(trans.DOLocalMoveXY(pos, _moveDuration)).AppendInterval(i * _waitTime);
				var seed = i; 
				seq.AppendCallback(() => { LoopCircle1(trans, seed, radius, _2pi / 20); });
			}
		}

		static void LoopCircle1(Transform t, int seed, float radius, float slice)
		{
			// Steps 11 slots out of 20, a number that shares no factor with 20, so one card visits
			// every slot: 0, 11, 2, 13 and so on.
			seed = (seed + 11) % 20;
			var pos = GetCirclePos(radius, seed, slice);
			t.DOLocalMoveXY(pos, 1.5f).SetEaseLinear().OnComplete(() => { LoopCircle1(t, seed, radius, slice); });
		}

		public static void PlayCircle2(CardGO[] cards, float radius)
		{
			for (var i = 0; i != cards.Length; ++i)
			{
				var card = cards[i]; 
				var trans = card.transform;
				var pos = GetCirclePos(radius, i, _2pi / 10);
				var seq = Seq(trans).Append(trans.DOLocalMoveXY(pos, _moveDuration)).AppendInterval(i * _waitTime);
				var seed = i;
				seq.AppendCallback(() => { LoopCircle2(trans, seed, radius, _2pi / 10); });
			}
		}

		static void LoopCircle2(Transform t, int seed, float radius, float slice)
		{
			// Steps 5 of 10 slots, so each card swings across the diameter between two opposite
			// slots, for example 3, 8, 3.
			seed = (seed + 5) % 10;
			var pos = GetCirclePos(radius, seed, slice);
			t.DOLocalMoveXY(pos, 1.5f).SetEaseInOutSine().OnComplete(() => { LoopCircle2(t, seed, radius, slice); });
		}
		
		public static void PlayStar(CardGO[] cards, float radius)
		{
			for (var i = 0; i != cards.Length; ++i)
			{
				var card = cards[i];
				var trans = card.transform;
				var seed = i;
				// The starting point is lowered by 0.4, but the loop then uses the points without
				// that offset.
				MoveDelayedAccordingToIndex(trans, i, GetCirclePos(radius, i, _2pi / 5, -.4f)).OnComplete(() => { LoopStar(trans, seed, radius, _2pi / 5); });
			}
		}

		static void LoopStar(Transform t, int seed, float radius, float slice)
		{
			// Stepping 2 of 5 points traces a pentagram: 0, 2, 4, 1, 3, 0.
			seed = (seed + 2) % 5;
			var pos = GetCirclePos(radius, seed, slice);
			t.DOLocalMoveXY(pos, 1.2f).SetEaseInOutSine().OnComplete(() => { LoopStar(t, seed, radius, slice); });
		}

		static Vector2 SquareCorner(int idx)
		{
			// Corner order by idx % 4: 0 (-2.6,-2.6), 1 (2.6,-2.6), 2 (2.6,2.6), 3 (-2.6,2.6).
			// Adding 1 walks to the next corner.
			var i = idx % 4;
			var xy = Vector2.zero;
			xy.x = i == 0 || i == 3 ? -2.6f : 2.6f;
			xy.y = i <= 1 ? -2.6f : 2.6f;
			return xy;
		}

		public static void PlaySquare(CardGO[] cards, bool isRotate)
		{
			for (var i = 0; i != cards.Length; ++i)
			{
				var card = cards[i];
				var trans = card.transform;
				var seed = card.SuitIndex();
				var pos = SquareCorner(seed);
				// The suit picks the corner. The delay uses the reversed rank, so rank index 0
				// waits 12 * 0.02 = 0.24s and rank index 12 does not wait.
				var seq = Seq(trans).AppendInterval(card.RankReverseIndex() * _waitTime).Append(trans.DOLocalMoveXY(pos, _moveDuration));
				if (isRotate)
					seq.Join(trans.DOLocalRotateBy(360f, _moveDuration));
				seq.AppendCallback(() => { LoopSquare(trans, seed + 1, isRotate); });
			}
		}

		static void LoopSquare(Transform t, int seed, bool isRotate)
		{
			var pos = SquareCorner(seed);
			var seq = Seq(t).Append(t.DOLocalMoveXY(pos, .4f));
			if (isRotate)
				seq.Join(t.DOLocalRotateBy(360f * 2, _moveDuration));
			seq.AppendInterval(.4f);
			seq.AppendCallback(() => { LoopSquare(t, seed + 1, isRotate); });
		}

		static Vector2 SquareCornerForRotateAndCross(int idx)
		{
			var xy = SquareCorner(idx);
			// Mirroring y makes the order (-2.6,2.6), (2.6,2.6), (2.6,-2.6), (-2.6,-2.6).
			xy.y = -xy.y;
			return xy;
		}

		public static void PlaySquareRotateAndCross(CardGO[] cards)
		{
			for (var i = 0; i != cards.Length; ++i)
			{
				var card = cards[i];
				var trans = card.transform;
				var pos = SquareCornerForRotateAndCross(card.SuitIndex());
				Seq(trans).AppendInterval(card.RankReverseIndex() * _waitTime).Append(trans.DOLocalMoveXY(pos, _moveDuration))
					.Join(trans.DOLocalRotateBy(360f, _moveDuration).SetEaseLinear())
					.AppendCallback(() => { LoopSquareRotateAndCross(trans, card.SuitIndex() + 1, 1); });
			}
		}

		static void LoopSquareRotateAndCross(Transform t, int seed, int seedDelta)
		{
			var pos = SquareCornerForRotateAndCross(seed);
			// The step alternates between 2 and 1. A card starting at corner 0 goes to 1, then 3,
			// 0, 2, 3 and so on: a side move, then a diagonal move through the centre.
			var newSeedDelta = seedDelta == 1 ? 2 : 1;
			Seq(t).Append(t.DOLocalMoveXY(pos, .9f))
				.Join(t.DOLocalRotateBy(360f, .9f))
				.AppendCallback(() => { LoopSquareRotateAndCross(t, seed + newSeedDelta, newSeedDelta); });
		}

		public static void PlayDoubleCircle(CardGO[] cards)
		{
			for (var i = 0; i != cards.Length; ++i)
			{
				// The first 26 array entries form the inner ring of radius 2 and the rest the
				// outer ring of radius 4. Index 26 shares slot 0's angle.
				var isSmall = i < 26;
				var radius = isSmall ? 2 : 4;

				var card = cards[i];
				var trans = card.transform;
				var seq = Seq(trans).AppendInterval(i * _waitTime);
				var pos = GetCirclePos(radius, i, _2pi / 26);
				var startAngle = _2pi / 26 * i;
				seq.Append(trans.DOLocalMoveXY(pos, _moveDuration)).Join(trans.DOLocalRotateBy(360 / 26f * i, _moveDuration))
					.AppendInterval((52 - i) * _waitTime).AppendCallback(() => LoopDoubleCircle(trans, radius, startAngle, isSmall));
			}
		}

		static Tween LoopDoubleCircle(Transform t, float radius, float startAngle, bool clockWise)
		{
			// The inner ring runs its angle up from startAngle and the outer ring runs it down, so
			// the two rings turn in opposite directions, one turn every 8s.
			var fromAngle = startAngle + (clockWise ? 0 : _2pi);
			var toAngle = startAngle + (clockWise ? _2pi : 0);
			return DOTween.To(x =>
			{
				// Uses the same -3π/2 offset as GetCirclePos(count), so the loop begins where the
				// opening move ended, and the card's tilt in degrees matches the angle in radians.
				var angle = -3f * Mathf.PI / 2 + x;
				t.SetLocalPosXY(GetCirclePos(radius, angle));
				t.SetLocalAngle(x * Mathf.Rad2Deg);
			}, fromAngle, toAngle, 8).SetEase(Ease.Linear).SetLoops(-1).SetId(t);
		}


		static int RankIndex(this CardGO thiz)
		{
			return CardHelper.Index(thiz.Key.Rank);
		}

		static int RankReverseIndex(this CardGO thiz)
		{
			// Maps rank index 0 to 12 and 12 to 0.
			return 12 - thiz.RankIndex();
		}

		static int SuitIndex(this CardGO thiz)
		{
			return CardHelper.Index(thiz.Key.Suit);
		}

		static Sequence Seq(Transform t)
		{
			return DOTween.Sequence().SetId(t);
		}
		
		static Tween SetEaseLinear(this Tween thiz)
		{
			return thiz.SetEase(Ease.Linear);
		}

		static Tween SetEaseInOutSine(this Tween thiz)
		{
			return thiz.SetEase(Ease.InOutSine);
		}

		static Tween SetLoopsYoyoForever(this Tween thiz)
		{
			return thiz.SetLoops(-1, LoopType.Yoyo);
		}

		static Sequence TurnOver(CardGO card, Transform t, float dur)
		{
			// Squashes the card's x scale to 0, swaps its face at the midpoint, then scales back
			// to 1.
			return Seq(t).Append(t.DOScaleX(0, dur / 2)).AppendCallback(card.FlipFace).Append(t.DOScaleX(1, dur / 2));
		}

		static Vector2 GetCirclePos(float radius, float angle)
		{
			return radius * new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		}

		static Vector2 GetCirclePos(float radius, int count, float slice, float offsetY = 0)
		{
			// -3π/2 is the same direction as π/2, so count 0 is straight up: radius 4 gives (0,
			// 4). Each further count turns the point by slice radians.
			var angle = -3f * Mathf.PI / 2 + slice * count;
			var pos = GetCirclePos(radius, angle);
			pos.y += offsetY;
			return pos;
		}

		static Tween MoveDelayedAccordingToIndex(Transform t, int i, Vector2 pos)
		{
			// Delay grows with the index; index 30 starts after 0.6s.
			return t.DOLocalMoveXY(pos, _moveDuration).SetDelay(i * _waitTime);
		}
		
		static void PlaySquareWithoutRotation(CardGO[] c) { PlaySquare(c, false); }
		static void PlaySquareWithRotation(CardGO[] c) { PlaySquare(c, true); }

	}
}
