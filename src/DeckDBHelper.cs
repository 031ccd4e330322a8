/*
 * Extension helpers that classify deck item types as ceremonies and convert them, plus a lazily
 * cached display order of decks.
 */
using UnityEngine;

namespace Solitaire {
public static class DeckDBHelper {
  public static bool IsCeremony(this DeckItemType thiz) {
    // Exactly these three types count as ceremonies; ToCeremonyType maps each of them.
    return thiz == DeckItemType.CardCeremony || thiz == DeckItemType.ObjectCeremony || thiz == DeckItemType.AniCeremony;
  }

  // ceremony's DeckItemType to CeremonyType
  // will throws if type is not a ceremony type
  public static CeremonyType ToCeremonyType(this DeckItemType thiz) {
    switch (thiz) {
      case DeckItemType.CardCeremony: return CeremonyType.Card;
      case DeckItemType.ObjectCeremony: return CeremonyType.Obj;
      case DeckItemType.AniCeremony: return CeremonyType.Anim;
      // A non-ceremony type is logged as an error and yields CeremonyType.Card.
      default: {
        Debug.LogError("cannot be converted to CeremonyType: " + thiz);
        return CeremonyType.Card;
      }
    }
  }

  public static CeremonyKey ToCeremonyKey(this DeckItemData thiz) {
    return new CeremonyKey(thiz);
  }

  static DeckId[] _displayOrder;

  /// <summary>
  /// Built on first read from DeckDB.Each, following the dictionary's enumeration order. It stays
  /// cached until ResetDisplayOrder clears it, which DeckDB.Load does.
  /// </summary>
  public static DeckId[] DisplayOrder {
    get {
      if (_displayOrder != null) { return _displayOrder; }
      _displayOrder = new DeckId[DeckDB.Count];
      int i = 0;
      foreach (var deck in DeckDB.Each()) {
        _displayOrder[i++] = deck.Id;
      }
      return _displayOrder;
    }
  }

  public static void ResetDisplayOrder() {
    _displayOrder = null;
  }

  /// <summary>
  /// Find specified deck's display order.
  /// </summary>
  public static int GetDisplayOrder(DeckId deckId) {
    // Linear search. An unknown deck is logged and gets 0, the same index as the first deck.
    int idx = 0;
    foreach (var did in DisplayOrder) {
      if (did == deckId) { return idx; }
      ++idx;
    }
    Debug.LogError("deck not found: " + DeckIdHelper.Serialize(deckId));
    return 0;
  }
}

}
