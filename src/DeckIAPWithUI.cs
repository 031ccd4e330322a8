/*
 * Wraps the deck, item and cash gasha purchases in their UI steps: a reachability check, a loading
 * panel and scene preparation come first, and the open-chest scene loads after success. Store
 * failures and requests that never start share one cleanup path. That path closes the panel,
 * undoes the scene preparation and shows a no-internet notice unless the user cancelled.
 */
using UnityEngine;

namespace Solitaire
{

public static class DeckIAPWithUI
{
	public static bool BuyDeck( DeckId deckId )
	{
		if (!BeforePurchase()) { return false; }

		bool ok = DeckBuyNow.BuyDeck(deckId, 
			()=> OnSuccessBuyDeck(  deckId ),
			OnFailed
		);
		// A request that could not start is handled like a store failure with reason Unknown.
		if ( !ok ) {
			OnFailed( UnityEngine.Purchasing.PurchaseFailureReason.Unknown );
		}
		return ok;
	}

	public static bool BuyItem( DeckItemData deckItemData )
	{
		if (!BeforePurchase()) { return false; }

		bool ok = DeckBuyNow.BuyItem(deckItemData, 
			()=> OnSuccessBuyItem( deckItemData ),
			OnFailed
		);
		if ( !ok ) {
			OnFailed( UnityEngine.Purchasing.PurchaseFailureReason.Unknown );
		}
		return ok;
	}

	public static bool BuyGasha( System.Action<DeckGasha.Result[]> onSuccessAndDone, System.Action onFailed )
	{
		if (!BeforePurchase()) { return false; }

		bool ok = DeckGasha.RequestBuyGashaWithCash( (results) => {
			// Half a second after success the chest scene loads with all results, and
			// onSuccessAndDone runs only when that scene calls back.
			Runner.Inst.Delay(0.5f, () => {
				SceneLoader.LoadOpenChest( results, ()=>
					onSuccessAndDone.CheckAndCall(results)
				
				);
			});
		}, 
		(reason) => {
			OnFailed(reason);
			onFailed.CheckAndCall();
		});
		if ( !ok ) {
			OnFailed( UnityEngine.Purchasing.PurchaseFailureReason.Unknown );
		}
		return ok;
	}

	static bool BeforePurchase()
	{
		if ( !NetworkHelper.CheckReachableAndOpenNoInternet() ) {
			return false;
		}

		LoadingPanel.Open();
		OpenChestMain.PrepareSceneLoad();
		return true;
	}

	static void OnFailed( UnityEngine.Purchasing.PurchaseFailureReason reason )
	{
		LoadingPanel.Close();
		OpenChestMain.CleanUpPreparationForSceneLoad();

		if (!reason.IsUserCancelled()) {
			Noti.NoInternet();
		}
	}
	
	static void OnSuccessBuyNow( DeckGasha.Result result )
	{
		Runner.Inst.Delay(0.5f, () => {
			SceneLoader.LoadOpenChest( result, OpenChestMain.PlayState.UIAppear, false );
		});
	}

	static void OnSuccessBuyDeck( DeckId deckId )
	{
		DeckGasha.Result result = new DeckGasha.Result( deckId );
		OnSuccessBuyNow( result );
	}

	static void OnSuccessBuyItem( DeckItemData deckItemData )
	{
		// A bought item is always shown as new, since CanBuyItem already rejected owned ones.
		DeckGasha.Result result = new DeckGasha.Result( deckItemData.DeckId, deckItemData, isNew: true );
		OnSuccessBuyNow( result );
	}
}

}
