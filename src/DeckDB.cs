/*
 * Holds every deck and its items, loaded from the deck item CSV in the static constructor and
 * again whenever Load is called. Items are split by DeckId over a fixed list of ten decks, so
 * items whose deck is not in that list cannot be reached through this class. Each load resets the
 * cached display order in DeckDBHelper so it is rebuilt from the new dictionary.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Solitaire {

public static class DeckDB {
  static Dictionary<DeckId, DeckData> _dict;

  static DeckDB() {
    Load();
  }

  public static void Load() {
    DeckId[] deckIds = new DeckId[] {
      DeckId.Default, DeckId.Penguin, DeckId.SnowTown, DeckId.Space, DeckId.Library,
      DeckId.HotDog, DeckId.Forest, DeckId.Ocean, DeckId.Night, DeckId.Flower,
    };
    _dict = new Dictionary<DeckId, DeckData>(10);

    List<DeckItemData> allItems = R.DB.LoadDeckItem().ToList<DeckItemData>((CSVRow row) => new DeckItemData(row));
    foreach (DeckId deckId in deckIds) {
      IEnumerable<DeckItemData> deckItems = allItems.Select((DeckItemData item) => item.DeckId == deckId);
      // Add throws on a repeated key; the fixed list has no duplicates.
      _dict.Add(deckId, new DeckData(deckId, deckItems));
    }

    DeckDBHelper.ResetDisplayOrder();
  }

  public static int Count => _dict.Count;

  [CanBeNull]
  public static DeckData Find(DeckId deckId) {
    return _dict.GetOrDefault(deckId);
  }

  [CanBeNull]
  public static DeckItemData Find(DeckItemKey deckItemKey) {
    // Two-step lookup that returns null when either the deck or the item id is unknown.
    DeckData deck = Find(deckItemKey.DeckId);
    if (deck == null) { return null; }
    return deck.FindItem(deckItemKey.ItemId);
  }

  public static IEnumerable<DeckData> Each() => _dict.Values;

  public static IEnumerable<DeckItemData> EachItems() {
    foreach (DeckData deck in _dict.Values) {
      foreach (DeckItemData item in deck.AllItems.Values) {
        yield return item;
      }
    }
  }

  /// <summary>
  /// Same traversal as EachItems(), yielding only items of the given type.
  /// </summary>
  public static IEnumerable<DeckItemData> EachItems(DeckItemType type) {
    foreach (DeckData deck in _dict.Values) {
      foreach (DeckItemData item in deck.AllItems.Values) {
        if (item.Type == type) {
          yield return item;
        }
      }
    }
  }
}

}
