/*
 * Wraps a single Pile as the waste. It offers the same access as Stock, plus IsTop, TopN keys and
 * a static accessor for the inner pile.
 */
using System.Collections;
using System.Collections.Generic;

namespace Solitaire {
public class Waste : IEnumerable<CardItem> {
  readonly Pile _pile = new Pile();

  public Card this[PileIdx idx] { get { return _pile[idx]; } }
  public int Count { get { return _pile.Count; } }

  public bool Empty() {
    return _pile.Empty;
  }

  public bool NotEmpty() {
    return !Empty();
  }

  public static Pile GetPileForced(Waste waste) {
    // Hands out the live inner pile, so changes made through it alter this waste directly.
    return waste._pile;
  }

  public bool IsTop(CardKey cardKey) {
    return _pile.IsTop(cardKey);
  }


  public void Add(Card card) {
    _pile.PutOnTop(card);
  }

  public WasteCardLoc TopCardLoc() {
    // Null signals an empty waste.
    if (Empty()) { return null; }
    return new WasteCardLoc(_pile.LastIdx);
  }

  public Card Top() {
    return _pile.Top();
  }

  public CardKey[] TopN(int n) {
    // Returns only the keys, not the cards, of the top n cards selected by Pile.TopN.
    return _pile.TopN(n).Keys();
  }

  public Card Pop() {
    return _pile.Pop();
  }

  public CardItem FindCard(CardKey cardKey) {
    return _pile.FindCard(cardKey);
  }

  public bool Contains(CardKey cardKey) {
    // False when the pile search returns an item with no card.
    return FindCard(cardKey).HasValue;
  }

  IEnumerator<CardItem> GetEnumerator() {
    int i = 0;
    foreach (Card card in _pile) {
      // Pairs each card with its position, counted from 0 in the pile's enumeration order.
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
