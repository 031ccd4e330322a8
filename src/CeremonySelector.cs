/*
 * Chooses the next ceremony for a deck. A key reserved for the deck wins outright. Otherwise a
 * type is drawn with weights that multiply owned-ceremony counts by per-type factors from the key
 * DB, and an object or animated ceremony is then picked from those the deck owns. When that pick
 * fails, or the type drawn is Card, a card ceremony is picked at random from the default plus
 * every owned card ceremony across all decks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
	public static class CeremonySelector
	{
		static readonly int _cardWeight;
		static readonly int _objWeight;
		static readonly int _animWeight;

		static CeremonySelector()
		{
			var keyDB = KeyInt.DB;
			// When the DB has no entry, these defaults apply: card 1, object 2, anim 2.
			_cardWeight = keyDB.GetOrDefault("CardCeremonyWeight", 1);
			_objWeight = keyDB.GetOrDefault("ObjCeremonyWeight", 2);
			_animWeight = keyDB.GetOrDefault("AnimCeremonyWeight", 2);
		}

		/// <summary>
		/// 抽選優先演出を考慮して，次に行う演出をデッキから返す
		/// </summary>
		public static CeremonyKey Sample(DeckId deckId)
		{
			{
				var chosen = CeremonyReserved.Peek(deckId);
				if (chosen.IsValid)
				{
					return chosen;
				}
			}

			var key = default(CeremonyKey);

			var type = SampleType(deckId);

			if (type == CeremonyType.Obj && SampleObj(deckId, ref key)) { return key; }

			if (type == CeremonyType.Anim && SampleAnim(deckId, ref key)) { return key; }

			return SampleCard();
		}

		static int GetCardCeremonyCount()
		{
			// Card ceremonies are counted across all owned decks, not just this one. Adding one
			// for the default keeps the card weight above zero whenever its factor is positive.
			var count = 1;  // defaultは所持数に含める
			foreach (var deckData in DeckDB.Each())
			{
				var belongings = MyDeck.FindBelongings(deckData.Id);
				if (belongings != null)
				{
					count += belongings.CardCeremonies.Count;
				}
			}

			return count;
		}

		static int[] GetWeights(DeckId deckId)
		{
			var belongings = MyDeck.FindBelongings(deckId);
			if (belongings == null)
			{
				Debug.LogError("not owning deck: " + deckId);
				return null;
			}

			// For example, 3 card ceremonies, 2 object and 1 animated ceremony with the default
			// factors give {3, 4, 2}. The index that Sample.Weighted returns maps to Card, Obj or
			// Anim in the switch below.
			int[] weights = {
				GetCardCeremonyCount() * _cardWeight,
				belongings.ObjCeremonies.Count * _objWeight,
				belongings.AnimCeremonies.Count * _animWeight };

			return weights;
		}

		static CeremonyType SampleType(DeckId deckId)
		{
			var weights = GetWeights(deckId);
			// If the deck isn't owned, a card ceremony is used.
			if (weights == null) return CeremonyType.Card;

			var sampled = Solitaire.Sample.Weighted(weights);
			switch (sampled)
			{
				case 0: return CeremonyType.Card;
				case 1: return CeremonyType.Obj;
				case 2: return CeremonyType.Anim;

				default:
					Debug.LogError("unhandled case: " + sampled);
					return CeremonyType.Card;
			}
		}

		static CeremonyKey SampleCard()
		{
			var keys = new List<DeckItemKey>(capacity: 16);

			// デフォルト追加
			keys.Add(CardCeremonies.DefaultCeremonyKey);

			foreach (var deckItemKey in CardCeremonies.EachDeckItemKey())
			{
				var belongings = MyDeck.FindBelongings(deckItemKey.DeckId);
				if (belongings == null) continue;

				if (belongings.CardCeremonies.Contains(deckItemKey.ItemId))
				{
					keys.Add(deckItemKey);
				}
			}

			var chosen = keys.Random();
			return CeremonyKey.Card(chosen);
		}

		static bool SampleObj(DeckId deckId, ref CeremonyKey key)
		{
			var belongings = MyDeck.FindBelongings(deckId);
			if (belongings == null)
			{
				Debug.LogError("not owning deck: " + deckId);
				return false;
			}

			var ownKeys = belongings.ObjCeremonies;
			var itemId = ownKeys.TryRandom();
			// An owned item must also be registered in ObjectCeremonies; otherwise Sample falls
			// through to a card ceremony.
			if (itemId == null) return false;

			var exists = ObjectCeremonies.Contains(new DeckItemKey(deckId, itemId));
			if (!exists) return false;

			key = CeremonyKey.Obj(deckId, itemId);
			return true;
		}

		static bool SampleAnim(DeckId deckId, ref CeremonyKey key)
		{
			var belongings = MyDeck.FindBelongings(deckId);
			if (belongings == null) { return false; }

			var effect = R.DeckLoad.Effect(deckId);
			if (effect == null) { return false; }

			var ownKeys = belongings.AnimCeremonies;

			var ownCeremony = effect.WinningCeremony.Select(x => ownKeys.Contains(x.Id)).ToList();
			if (ownCeremony.Empty()) return false;

			var chosen = ownCeremony.Random();
			key = CeremonyKey.Anim(deckId, chosen.Id);
			return true;
		}
	}
}
