/*
 * Plays a card ceremony. All board cards are moved under the shared root so that its final tween
 * carries them, then they are animated in sorted order for the deck item. When the key isn't
 * found, the default ceremony plays instead.
 */
using UnityEngine;

namespace Solitaire
{
	public class CardCeremonyPlayer : CardAndObjectCeremonyPlayer
	{
		public CardCeremonyPlayer(GameManager gm) : base(gm)
		{
		}

		protected override CardAndObjectCeremonyLayout MakeLayout(CeremonyKey key, ScreenAspect aspect)
		{
			// Only the default item gets the tall, half-height layout in MakeCard.
			bool isDefault = key.ItemId == CardCeremonies.DefaultCeremonyItemId;
			return CardAndObjectCeremonyLayout.MakeCard(aspect, isDefault);
		}

		protected override void PreparePlay()
		{
			foreach (var card in Board.Cards) { card.transform.parent = Root; }
		}

		protected override void DoPlay(CeremonyKey key, GameMod mod)
		{
			var cards = GameBoardHelper.NewSortedCardSeq(Board);

			bool isFound = CardCeremonies.Play(cards, key.DeckItemKey);
			if (!isFound)
			{
				Debug.LogError("fallback play random");
				CardCeremonies.PlayDefaultCardCeremony(Board.Cards);

			}
		}
	}
}
