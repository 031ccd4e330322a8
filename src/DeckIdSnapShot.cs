namespace Solitaire {
public struct DeckIdSnapShot {

  static public DeckIdSnapShot Default = new DeckIdSnapShot() {
    _value = DeckId.Invalid,
  };

  DeckId _value;

  /// <summary>
  /// Returns true only when the value changed. Default starts at Invalid, so the first Take with a
  /// real deck reports a change.
  /// </summary>
  public bool Take(DeckId newValue) {
    if (_value == newValue) { return false; }
    _value = newValue;
    return true;
  }
  
  public bool Take() {
    // do not add argument if no other overloads are added
    return Take(UserEquip.Deck);
  }

  public static implicit operator DeckId(DeckIdSnapShot thiz) => thiz._value;
}
}
