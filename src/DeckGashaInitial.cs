/*
 * Supplies the gasha with a fixed opening sequence of decks and items. The sequence is loaded from
 * a CSV and filtered to one group, which is picked at random once and kept in player prefs. Next
 * returns the first entry the player can still obtain as new, and DeckGasha uses it ahead of
 * random draws until the sequence runs out.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Solitaire
{

//initial sequence for tutorial
public static class DeckGashaInitial
{
	//csv column
	private enum Col
	{
		Group = 0,
		DeckId,
		ItemId,
	}
	
	/// <summary>
	/// -1 means no group has been chosen yet.
	/// </summary>
	private static readonly PrefCacheInt _group = new PrefCacheInt("DeckGashaInitial_Group", -1);
	
	private static List<DeckItemKey> _seq = new List<DeckItemKey>(4);

	static DeckGashaInitial()
	{
		Load();
	}

	public static int Group {
		get { return _group; }
	}

	public static int NextStartIdx { get; private set; }

	public static void Load()
	{
		NextStartIdx = 0;
		
		_seq.Clear();
		var gridCSV = R.DB.LoadGashaInitial();
		if(_group == -1) //no existing recored
		{
            //determine group from csv
			var lastRow = gridCSV[gridCSV.Count-1];
			// Random.Range with ints excludes its max, so a last-row group of 2 picks 0, 1 or 2;
			// this relies on the last row holding the highest group.
			var totalGroup = lastRow.GetInt(Col.Group);
			
			//random pick one group
            _group.Set( UnityEngine.Random.Range(0,totalGroup + 1) );
		}

		for(int i=0; i < gridCSV.Count; ++i)
		{
			var row = gridCSV[i];
			if(_group != row.GetInt(Col.Group)) { continue; }
			var deckId = row.GetEnum(Col.DeckId, DeckId.Default );
			var itemId = row[Col.ItemId];
            var key = new DeckItemKey(deckId, itemId);
			_seq.Add( key );
		}
	}

	/// <summary>
	/// Returns the first obtainable entry without moving past it, so the same key comes back until
	/// it is owned. Skipped entries move NextStartIdx, and once none remain it is set to the
	/// sequence length so later calls fail at once.
	/// </summary>
	public static bool Next(out DeckItemKey itemToGasha)
	{
		for(int i=NextStartIdx; i < _seq.Count; ++i)
		{
			if(CanGashaAsNew(_seq[i]))
			{
				itemToGasha = _seq[i];
				return true;
			}
			else
			{
				NextStartIdx = i;
			}
		}
		NextStartIdx = _seq.Count;
		
		itemToGasha = new DeckItemKey();
		return false;
	}

	/// <summary>
	/// A deck entry is obtainable only while that deck is unowned and listed in DeckDB. An item
	/// entry needs its deck owned, the item unowned and the item present in that deck.
	/// </summary>
	static bool CanGashaAsNew( DeckItemKey deckItemKey )
	{
		var deckId = deckItemKey.DeckId;
		var itemId = deckItemKey.ItemId;
		bool justDeck = String.IsNullOrEmpty(itemId);

		var belongings = MyDeck.FindBelongings( deckId );
		if ( belongings == null )
		{
			if(justDeck)
			{
				var deckGashaTarget = DeckDB.Find(deckItemKey.DeckId);
				if(deckGashaTarget == null) { return false; }
					
				return true;
			}
			else
			{
				return false;
			}
		}

		if(justDeck) { return false; } //since owned
		
		if(belongings.IsOwned( itemId )) { return false; } //already has
		
		var deck = DeckDB.Find(deckId);
		if(!deck.ContainsItem( itemId )) { return false; } //not exist
		
		return true;
	}

	/// <summary>
	/// Only rewinds the scan; the loaded sequence and the stored group stay as they are.
	/// </summary>
	public static void ClearCache()
	{
		NextStartIdx = 0;
	}
}

}
