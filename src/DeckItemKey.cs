/*
 * Identifies a deck item by its deck and item id. It provides value equality, hashing and a
 * "deck:item" string form that Deserialize reads back.
 */
namespace Solitaire {

public struct DeckItemKey {
  public readonly DeckId DeckId;
  public readonly string ItemId; // value type must be reference

  public DeckItemKey(DeckId deckId) {
    DeckId = deckId;
    ItemId = null;
  }

  public DeckItemKey(DeckId deckId, string itemId) {
    DeckId = deckId;
    ItemId = itemId;
  }

  /// <summary>
  /// Checks only the deck; the item id may be null, as with the single-argument constructor.
  /// </summary>
  public bool IsValid {
    get { return DeckId != default(DeckId) && DeckId != DeckId.Invalid; }
  }

  /// <summary>
  /// Casts obj directly, so it expects a boxed DeckItemKey.
  /// </summary>
  public override bool Equals(object obj) { return Equals((DeckItemKey)obj); }
  public bool Equals(DeckItemKey other) { return this == other; }
  /// <summary>
  /// For example, (int)DeckId 2 with a null ItemId hashes to 2 * 373 + 0 = 746.
  /// </summary>
  public override int GetHashCode() { return (int)DeckId * 373 + (ItemId == null ? 0 : ItemId.GetHashCode()) * 409; }
  /// <summary>
  /// String == compares item ids by value, so equal ids from different instances match.
  /// </summary>
  public static bool operator == (DeckItemKey a, DeckItemKey b) { return a.DeckId == b.DeckId && a.ItemId == b.ItemId; }
  public static bool operator != (DeckItemKey a, DeckItemKey b) { return !(a == b); }
  public override string ToString() { return Serialize(); }

  // 'Deser' conflicts with JToken.Deser
  public string Serialize() {
    // The deck's serialized form, then ':', then the item id; a null ItemId leaves nothing after
    // the colon.
    return SB.Inst.Append(DeckIdHelper.Serialize(DeckId))
      .Append(':').Append(ItemId).ToString();
  }
  public static DeckItemKey Deserialize(string ser) {
    // Splits at the first colon, so the item id may contain colons but the deck part may not. A
    // string without a colon is logged and returns the default key.
    int delimIdx = ser.IndexOf(':');
    if (delimIdx == -1) { UnityEngine.Debug.LogError("delim not found"); return default(DeckItemKey); }
    DeckId deckId = DeckIdHelper.Parse(ser.Substring(0, delimIdx));
    string itemId = ser.Substring(delimIdx + 1);
    return new DeckItemKey(deckId, itemId);
  }
}

}
