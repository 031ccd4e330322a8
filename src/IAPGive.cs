/*
 * Grants purchased goods: a batch of gasha pulls, a deck, an item, or a completed gallery frame.
 * After each grant, AfterGive counts one cash store purchase in stats and achievements.
 */
using System.Collections.Generic;

namespace Solitaire
{

public static class IAPGive
{
	public static List<DeckGasha.Result> GiveGasha10()
	{
		var results = new List<DeckGasha.Result>();
		for ( int i = 0; i != Economy.DeckGashaPerBuyWithCash; ++i )
		{
			DeckGasha.Result result;
			// Stops at the first failed sample, so fewer than DeckGashaPerBuyWithCash results can
			// come back; the results gathered so far are passed in to SampleAndApply.
			if ( !DeckGasha.SampleAndApply( /* byCoin = */ false, out result, results ) ) { break; }
			results.Add( result );
		}

		DeckGashaEvent.AfterBuyGasha( results.Count );
		AfterGive();
		return results;
	}

	public static void GiveDeck( DeckId deckId )
	{
		MyDeckHelper.ObtainDeck( deckId );
		AfterGive();
	}

	public static void GiveItem( DeckItemData deckItemData )
	{
		MyDeckHelper.ObtainItem( deckItemData );
		AfterGive();
	}

	public static int[] GiveGalleryFrame( GalleryFrameKey key )
	{
		var pieces = MyGallery.SetCompleteFrame( key );
		GalleryShop.TryMarkNextUnlock( key );
		UserStateRemote.SetNeedUpdate();
		AchievementProcessor.AfterGalleryBuyPuzzle();
		AfterGive();
		return pieces;
	}

	static void AfterGive()
	{
		StatDB.Total.Inc( StatId.StoreBuyAnyWithCash );
		AchievementProcessor.AfterStoreBuyAnyWithCash();
	}
}

}
