/*
 * Runs the deck gasha draw, which yields either a deck the player lacks or an item from a deck
 * they own, grants it and adjusts the new-item chance. SampleAndApply first takes entries from the
 * fixed opening sequence in DeckGashaInitial and only then falls back to Sample, which draws from
 * freshly built pools. Apply grants the result, and whether it was really new drives NewItemProb.
 * Coin purchases go through BuyGashaWithCoin, which spends only after a successful draw; cash
 * purchases go through IAP, and the results are handed out via IAPGive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Solitaire
{

public static class DeckGasha
{
	/// <summary>
	/// One draw outcome: a null Item means a whole deck was drawn, otherwise it carries the item
	/// and whether it was newly obtained.
	/// </summary>
	public struct Result
	{
		public readonly DeckId DeckId;
		public readonly DeckItemData Item;
		public readonly bool IsNew;

		public Result( DeckId deckId ) : this(deckId, null, true) {}
		public Result( DeckId deckId, DeckItemData item, bool isNew ) {
			this.DeckId = deckId;
			this.Item = item;
			this.IsNew = isNew;
		}

		public bool IsDeck { get { return Item == null; } }
		public bool IsItem { get { return Item != null; } }

		public override bool Equals( object obj )
		{
			return obj is Result && Equals((Result)obj);
		}

		public bool Equals( Result other )
		{
			return this == other;
		}

		/// <summary>
		/// Kept consistent with operator ==, which ignores IsNew: a deck result hashes only its
		/// DeckId, so a deck whose enum value is 2 gives 618.
		/// </summary>
		public override int GetHashCode()
		{
			if ( !IsDeck )
			{
				return ((int)DeckId) * 309
					 + Item.Id.GetHashCode() * 409;
			}
			else
			{
				return ((int)DeckId) * 309;
			}
		}

		/// <summary>
		/// A deck result never equals an item result, and a default Result counts as a deck of the
		/// enum's zero value.
		/// </summary>
		public static bool operator == ( Result a, Result b )
		{
			if ( a.IsDeck && b.IsDeck ) {
				return a.DeckId == b.DeckId;
			}

			if (!(a.IsItem && b.IsItem)) { return false; }

			return a.DeckId == b.DeckId && a.Item.Id == b.Item.Id;
		}

		public static bool operator != ( Result a, Result b )
		{
			return !( a == b );
		}

		public override string ToString()
		{
			if ( Item != null ) {
				return "{0} {1} ({2})".Format( DeckId, Item.Id, Item.Type );
			} else {
			    return DeckId.Serialize();
			}
		}
	}

	/// <summary>
	/// Chance that Sample draws from the pool of unowned items instead of all items. It starts at
	/// 0, rises after each duplicate and returns to the base value after each new result.
	/// </summary>
	public static class NewItemProb
	{
		public static float Value { get; private set; }

		public static void ForceSet( float value )
		{
			Value = value;
		}

		public static void Reset()
		{
			if ( Value == Economy.DeckGashaNewProbBase ) { return; }
			Value = Economy.DeckGashaNewProbBase;
		}

		public static void Inc()
		{
			Value += Economy.DeckGashaNewProbInc;
		}
	}

	public static bool CanBuyGashaWithCoin()
	{
		return Wallet.CanBuyDeckGasha()
		&&     HasAtLeastOneCandidate();
	}

	public static bool IsAllItemCollected()
	{
		return !HasAtLeastOneCandidate();
	}

	/// <summary>
	/// True as soon as any deck other than Space is either unowned or owned without every item
	/// collected.
	/// </summary>
	static bool HasAtLeastOneCandidate()
	{
		foreach ( var deck in DeckDB.Each() )
		{
			if ( deck.Id == DeckId.Space ) { continue; } // can't gasha

			var belongings = MyDeck.FindBelongings( deck.Id );
			if ( belongings == null ) { return true;  /* can gasha */ }
			if ( !belongings.IsAllCollected() ) {
				return true; // can gasha
			}
		}
		return false;
	}

	static bool CanGashaDeck( DeckData data )
	{
		if ( data.Id == DeckId.Space ) { return false; } // free
		return !MyDeck.HasDeck( data.Id );
	}

	static List<DeckId> ExtractDeckPool()
	{
		// Keeps the decks that pass CanGashaDeck, so the pool is every unowned deck except Space.
		return DeckDB.Each().Select(CanGashaDeck).Convert(x => x.Id).ToList();
	}

	public struct GashaItemCandidate
	{
		public DeckId    Id;
		public DeckItemData Item;
	}

	public static List<GashaItemCandidate> ExtractNewItemPool()
	{
		var pool = new List<GashaItemCandidate>();
		foreach ( var belongings in MyDeck.Each() )
		{
			var deck = DeckDB.Find(belongings);
			if ( deck == null ) { continue; }
			if ( deck.Id == DeckId.Space ) { continue; } // free

			foreach ( var itemData in deck.EachCollectableItem() )
			{
				if ( belongings.IsOwned( itemData ) ) { continue; }
				pool.Add(
					new GashaItemCandidate{
						Id   = deck.Id,
						Item = itemData,
					}
				);
			}
		}
		return pool;
	}

	/// <summary>
	/// Unlike ExtractNewItemPool this keeps owned items, so a draw from this pool can be a
	/// duplicate.
	/// </summary>
	public static List<GashaItemCandidate> ExtractAllItemPool()
	{
		var pool = new List<GashaItemCandidate>();
		foreach ( var belongings in MyDeck.Each() )
		{
			var deck = DeckDB.Find(belongings);
			if ( deck == null ) { continue; }
			if ( deck.Id == DeckId.Space ) { continue; } // free

			pool.AddRange(
				deck.EachCollectableItem()
					.Convert(
						itemData =>
						new GashaItemCandidate{
						Id   = deck.Id,
						Item = itemData,
					}
				)
			);
		}
		return pool;
	}
	
	static bool SampleFromInitial( out Result result )
	{
		DeckItemKey key;
		if(!DeckGashaInitial.Next(out key)) {
		   result = new Result();
		   return false;
		}
		// An empty item id in the sequence means the whole deck is the prize.
		bool justDeck = String.IsNullOrEmpty(key.ItemId);
		if(justDeck)
		{
			result = new Result(key.DeckId);
		}
		else
		{
			var item = DeckDB.Find(key);
			// Marked new because Next only returns keys that CanGashaAsNew accepted.
			result = new Result( key.DeckId, item, true );
		}
		
		return true;
	}

	static bool Sample( float newItemProb, float deckMod, out Result result )
	{
		// The first coin, weighted by newItemProb, picks between the unowned-item pool and the
		// all-item pool.
		bool newItem = Solitaire.Sample.FlipACoin( newItemProb );

		var itemPool = newItem ? ExtractNewItemPool()
		                       : ExtractAllItemPool();
		var deckPool = ExtractDeckPool();

		bool itemPoolEmpty = itemPool.Empty();
		bool deckPoolEmpty = deckPool.Empty();

		// The draw fails only when both pools are empty.
		if ( deckPoolEmpty ) {
			if ( itemPoolEmpty ) {
				Debug.LogError( "why both flag is true? return default" );
				result = new Result();
				return false;
			}
		}

		// With both pools filled, a second coin weighs them by size, each deck counting deckMod: 6
		// items, 2 decks and deckMod 1.5 give 6 / 9, about 0.67 for an item. The two Empty flags
		// are then reused as the choice, with exactly one of them set.
		if ( !deckPoolEmpty && !itemPoolEmpty )
		{
			var totalNum = itemPool.Count + deckPool.Count * deckMod;
			
			float probOfItem = itemPool.Count / totalNum;
			
			deckPoolEmpty = newItem = Solitaire.Sample.FlipACoin( probOfItem );
			itemPoolEmpty = !newItem;
		}

		if ( itemPoolEmpty )
		{
			result = new Result( deckPool.Random() );
			return true;
		}
		
		var selectedItem = itemPool.Random();
		// Recomputed because the all-item pool can hand back an item already owned.
		var newFlag = !MyDeck.HasItem( selectedItem.Item );
		
		result = new Result( selectedItem.Id, selectedItem.Item, newFlag );
		return true;
	}

	/// <summary>
	/// A deck result always counts as new; an item counts as new only if ObtainItem reports so.
	/// </summary>
	static bool Apply( Result result, bool byCoin )
	{
		bool newResult = false;
		if ( result.Item == null ) {
			MyDeckHelper.ObtainDeck( result.DeckId );
			newResult = true;
		} else {
			newResult = MyDeckHelper.ObtainItem( result.Item );
		}
		
		return newResult;
	}

	public static bool SampleAndApply( bool byCoin, out Result result, List<Result> alreadySampled = null )
	{
		// While the opening sequence still has an obtainable entry, that entry wins and no random
		// draw happens.
		if(SampleFromInitial(out result))
		{
		}
		else
		{
			// Up to 50 draws reject results already in alreadySampled, compared with == so IsNew
			// is ignored. If all 50 repeat, the last draw is kept anyway.
			for ( int i = 50; i > 0; i-- )
			{
				if ( !Sample( NewItemProb.Value, Economy.DeckGashaDeckMod, out result ) )
				{
				    return false;
				}

				if ( alreadySampled != null )
				{
				    if ( alreadySampled.Contains( result ) )
				    {
				        Debug.LogWarning( "Already sampled. Try Sample again." );
				        continue;
				    }

				    break;
				}

				break;
			}
		}
		
		bool newResult = Apply( result, byCoin );
		
		// The granted outcome is what counts, so the result is rebuilt with it and stats and
		// callers see what really happened.
		if ( newResult != result.IsNew ) {
			Debug.LogError( "sampling result and apply result is not same!" );
			result = new Result( result.DeckId, result.Item, newResult );
		}
		
		// A new result puts the new-item chance back to base, and a duplicate raises it for the
		// next draw.
		if ( newResult ) {
			NewItemProb.Reset();
		} else {
			NewItemProb.Inc();
		}

		DeckGashaEvent.AfterApplyResult( result );
		return true;
	}

	public static bool BuyGashaWithCoin( out Result result )
	{
		if ( !CanBuyGashaWithCoin() ) {
			result = new Result();
			return false;
		}

		if ( !SampleAndApply( /* byCoin = */ true, out result, null ) ) {
		    return false;
		}

		// Spending comes after the draw, so a failed sample costs nothing.
		Wallet.SpendForGasha();

		DeckGashaEvent.AfterBuyGasha( 1/*after buy x gasha*/ );

		return true;
	}

	public static bool HasEnoughUncollectedItemsToBuyGashaWithCash()
	{
		int uncollectedCount = MyDeckHelper.CalUncollectedGashableItemCount();
		return uncollectedCount >= 10;
	}

	public static bool RequestBuyGashaWithCash( Action<Result[]> onSuccess, Action<PurchaseFailureReason> onFail )
	{
		if ( !HasEnoughUncollectedItemsToBuyGashaWithCash() )
		{
			return false;
		}

		// No payload is sent, and the rewards come from IAPGive.GiveGasha10 only once the store
		// reports success.
		var ok = IAP.Inst.RequestPurchase( "gasha.10", null, new IAPEventHandler {
			OnSuccess = () => {
				OnSuccessBuyGashaWithCash( onSuccess );
			},
			OnFail = onFail,
		});

		return ok.IsOk();
	}

	static void OnSuccessBuyGashaWithCash( Action<Result[]> onSuccessApply )
	{
		var resultList = IAPGive.GiveGasha10();
		onSuccessApply.CheckAndCall( resultList.ToArray() );
	}
}

public static class DeckGashaEvent
{
	public static void AfterApplyResult( DeckGasha.Result result )
	{
		if ( !result.IsNew )
		{
			StatDB.Total.Inc( StatId.GashaAlreadyOwned );
		}
	}

	public static void AfterBuyGasha( int count )
	{
		StatDB.Total.Add( StatId.Gasha, count );
		// One achievement notification per draw, so a count of 10 calls the processor ten times.
		for ( int i = 0; i != count; ++i ) {
			AchievementProcessor.AfterStoreBuyGasha();
		}
	}
}

public static class DeckGashaHelper
{
	public static bool BuyGashaWithCoinAndLoadScene( bool skipIntro )
	{
		// Scene preparation happens before the purchase and is undone if the purchase fails.
		OpenChestMain.PrepareSceneLoad();

		DeckGasha.Result result;
		if ( !DeckGasha.BuyGashaWithCoin( out result ) ) {
			Debug.LogError( "gasha failed" );
			OpenChestMain.CleanUpPreparationForSceneLoad();
			return false;
		}

		// Checked after spending and applying, so it reflects the updated wallet and collection.
		var canBuyMore = DeckGasha.CanBuyGashaWithCoin();
		OpenChestMain.PlayState playState = !skipIntro
		                                  ? OpenChestMain.PlayState.Intro
		                                  : OpenChestMain.PlayState.UIAppear;
		SceneLoader.LoadOpenChest( result, playState, canBuyMore );
		return true;
	}
}

}
