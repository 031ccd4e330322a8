/*
 * Checks and starts real-money purchases of a whole deck or of one item in a deck. CanBuyDeck
 * rejects the free Space deck and decks already owned, and CanBuyItem also requires the item's
 * deck to be owned. Each Buy method runs its check, then sends IAP a product name with the
 * serialized deck id or item key, and reacts only from the store's success callback.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Newtonsoft.Json;

namespace Solitaire
{
public static class DeckBuyNow
{
	public static bool CanBuyDeck( DeckId deckId )
	{
		if ( deckId == DeckId.Space ) { return false; } // free

		return !MyDeck.HasDeck( deckId );
	}

	public static bool CanBuyItem( DeckItemData data )
	{
		if ( data.DeckId == DeckId.Space ) { return false; } // free
		return MyDeck.HasDeck(data.DeckId) && !MyDeck.HasItem( data );
	}

	public static bool BuyDeck( DeckId deckId, Action onSuccess, Action<PurchaseFailureReason> onFail )
	{
		if ( !CanBuyDeck(deckId) ) {
			Debug.LogError( "cannot buy deck: " + deckId );
			return false;
		}

		return IAP.Inst
		.RequestPurchase( "buynow.deck", deckId.Serialize(), new IAPEventHandler {
			OnSuccess = () => {
				// IAPGive runs before onSuccess, so the caller is told only after the goods have
				// been handed over.
				IAPGive.GiveDeck( deckId );
				onSuccess.CheckAndCall();
			},
			OnFail = onFail,
		})
		.IsOk();
	}

	public static bool BuyItem( DeckItemData deckItemData, Action onSuccess, Action<PurchaseFailureReason> onFail )
	{
		if ( !CanBuyItem(deckItemData) ) {
			Debug.LogError( "cannot buy item: " + deckItemData );
			return false;
		}

		return IAP.Inst
		.RequestPurchase( "buynow.item", deckItemData.Key.Serialize(), new IAPEventHandler {
			OnSuccess = () => {
				IAPGive.GiveItem( deckItemData );
				onSuccess.CheckAndCall();
			},
			OnFail = onFail,
		})
		.IsOk();
	}
}

}
