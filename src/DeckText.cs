/*
 * Looks up deck, item, story and item-appear texts from four text tables, building keys from the
 * serialized deck id or the raw item id plus a suffix.
 */
using UnityEngine;

namespace Solitaire
{
public static class DeckText
{
	static readonly TextLoader _deckDB = new TextLoader( "deck", true );
	static readonly TextLoader _deckItemDB = new TextLoader( "deck_item", true );
	static readonly TextLoader _storyDB = new TextLoader( "story", true );
	static readonly TextLoader _deckItemAppearDB = new TextLoader( "deck_item_appear", true );

	public static string DeckName( DeckId id )
	{
		// The key is the serialized id plus "Title", so Penguin looks up "PenguinTitle".
		return _deckDB.Get( id.Serialize() + "Title" );
	}

	public static string DeckDesc( DeckId id )
	{
		return _deckDB.Get( id.Serialize() + "Desc" );
	}

	public static string ItemName( string id )
	{
		return _deckItemDB.Get( id + "Title" );
	}
	
	public static string ItemDesc( string id )
	{
		return _deckItemDB.Get( id + "Desc" );
	}

	public static string Story( DeckId id )
	{
		return _storyDB.Get( id.Serialize() );
	}

	public static string AppearCondition( string key )
	{
		return _deckItemAppearDB.Get( key );
	}
}

}
