/*
 * Wraps a single Pile as the stock and adds count, top, pop, lookup and indexed enumeration.
 */
using System.Collections;
using System.Collections.Generic;

namespace Solitaire {
public class Stock : IEnumerable<CardItem> {
  readonly Pile _pile = new Pile();

  public Card this[PileIdx idx] { get { return _pile[idx]; } }
  public int Count { get { return _pile.Count; } }

  public bool Empty() {
    return _pile.Empty;
  }

  public bool NotEmpty() {
    return !Empty();
  }

  public Card FirstOrDefault() {
    // Returns the card at index 0, the bottom one, or null when empty.
    return NotEmpty() ? _pile[0] : null;
  }

  public void Add(Card cd) {
    _pile.PutOnTop(cd);
  }

  public Card Pop() {
    return _pile.Pop();
  }

  public StockCardLoc TopCardLoc() {
    // Null, not an invalid index, signals an empty stock.
    if(Empty()) { return null; }
    return new StockCardLoc(_pile.LastIdx);
  }

  public bool Contains(CardKey cardKey) {
    // Relies on CardItem.HasValue being false when the pile search finds nothing.
    return FindCard(cardKey).HasValue;
  }

  public CardItem FindCard(CardKey cardKey) {
    return _pile.FindCard(cardKey);
  }

  public Card Top() {
    return _pile.Top();
  }

  public void Set(Card[] cards) {
    _pile.Set(cards);
  }

  IEnumerator<CardItem> GetEnumerator() {
    int i = 0;
    foreach(Card card in _pile) {
      // Indexes count from 0 in the pile's own enumeration order.
      yield return new CardItem((PileIdx)i++, card);
    }
  }
  IEnumerator IEnumerable.GetEnumerator() {
    return GetEnumerator();
  }
  IEnumerator<CardItem> IEnumerable<CardItem>.GetEnumerator() {
    return GetEnumerator();
  }
}
}
