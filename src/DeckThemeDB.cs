/*
 * Loads every deck theme from the theme CSV into a dictionary keyed by DeckId. Lookups go through
 * a one-entry cache and fall back to the Default deck's theme, or to an empty theme if that row is
 * absent.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solitaire
{

public static class DeckThemeDB
{
	public static class ButtonIndex
	{
		public const int NGUIColor = 4;
	}

	static Dictionary<DeckId, DeckTheme> _dict;
	static DeckTheme _default = null;

	static DeckIdSnapShot _lastThemeId;
	static DeckTheme _lastTheme;

	static DeckThemeDB()
	{
		Load();
	}

	public static void Setup() { }

	public static void Load()
	{
		_dict = R.DB.LoadDeckTheme().ToDict(
			(row, val) => row.GetEnum( (int)DeckTheme.Col.DeckId, DeckId.None ),
			row => new DeckTheme( row )
		);
		DeckTheme def;
		if (_dict.TryGetValue(DeckId.Default, out def)) {
			_default = def;
		} else {
		    _default = new DeckTheme();
		}
	}

	public static int Count { get { return _dict.Count; } }

	public static DeckTheme Get( DeckId deckId )
	{
		// When Take returns false, the previous lookup's theme is returned without touching the
		// dictionary.
		if (!_lastThemeId.Take(deckId)) { return _lastTheme; }
		
		if (!_dict.TryGetValue(deckId, out _lastTheme)) {
			_lastTheme = _default;
		}
		return _lastTheme;
	}
	
	public static DeckTheme GetDefault()
	{
		return _default; 
	}

	public static DeckTheme Equipped { get { return Get( UserEquip.Deck ); } }
}

}
