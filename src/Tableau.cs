/*
 * Models the seven tableau piles and answers card queries across them. TableauItem and
 * TableauPileItem pair a card or pile with its tableau and pile index. The Each* iterators walk
 * the piles by tableau index, filtering by top, face-up, base or FUB status, and EachItemsByLevel
 * walks across the piles instead.
 */
using System.Collections;
using System.Collections.Generic;

namespace Solitaire {
public struct TableauItem {
  public readonly TableauIdx TableauIdx;
  public readonly PileIdx PileIdx;
  public readonly Card Card;

  public TableauItem(TableauIdx tableauIdx, PileIdx pileIdx, Card card) {
    TableauIdx = tableauIdx;
    PileIdx = pileIdx;
    Card = card;
  }

  /// <summary>
  /// False for the default struct, whose Card is null.
  /// </summary>
  public bool HasValue { get { return Card != null; } }
}
public struct TableauPileItem {
  public readonly TableauIdx TableauIdx;
  public readonly Pile Pile;

  public TableauPileItem(TableauIdx tableauIdx, Pile pile) {
    TableauIdx = tableauIdx;
    Pile = pile;
  }
}
public class Tableau : IEnumerable<TableauPileItem> {
  /// <summary>
  /// Seven fixed piles, matching the indices from Range.EachTableau.
  /// </summary>
  readonly Pile[] _piles =
    new Pile[] { new Pile(), new Pile(), new Pile(), new Pile(), new Pile(), new Pile(), new Pile() };

  public Pile this[TableauIdx idx] { get { return _piles[(int)idx]; } }
  public int PileCount { get { return _piles.Length; } }

  public bool Contains(CardKey key) {
    return FindCard(key) != null;
  }
  //
  // -1 if none
  //
  public TableauIdx TryGetFirstEmptyTableauIdx() {
    for (int i = 0; i != _piles.Length; ++i) {
      Pile pile = _piles[i];
      // The lowest-indexed empty pile wins.
      if (pile.Empty) {
        return (TableauIdx)i;
      }
    }
    return TableauIdx.Invalid;
  }

  public Card FindCard(TableauCardLoc cardLoc) {
    return this[cardLoc.TableauIdx].FindCard(cardLoc.PileIdx);
  }
  //
  // null if failed
  //
  public TableauCardLoc FindTargetCardLoc(CardKey cardKey) {
    for (int i = 0; i != _piles.Length; ++i) {
      Pile pile = _piles[i];
      // The first pile by index that accepts the card wins. The location given is the slot above
      // its current top.
      if (!pile.CanPutOnTopInTableau(cardKey)) { continue; }
      return new TableauCardLoc((TableauIdx)i, pile.NextPileIdx());
    }
    return null;
  }

  /// <summary>
  /// Collects face-down top cards, which are the ones that can be turned up.
  /// </summary>
  public List<CardKey> CanFaceUpCards() {
    var ret = new List<CardKey>();
    foreach (TableauPileItem pi in this) {
      if (!pi.Pile.Empty && pi.Pile.Top().IsFaceDown()) {
        ret.Add(pi.Pile.Top().Key);
      }
    }
    return ret;
  }

  public bool IsMovable(CardKey cardKey) {
    for (int i = 0; i != _piles.Length; ++i) {
      Pile pile = _piles[i];
      for (int j = 0; j != pile.Count; ++j) {
        Card card = pile[(PileIdx)j];
        // A face-down card with the matching key does not count as movable.
        if (card.IsFaceUp() && card.Key == cardKey) {
          return true;
        }
      }
    }
    return false;
  }

  public bool IsTop(CardKey cardKey) {
    for (int i = 0; i != _piles.Length; ++i) {
      Pile pile = _piles[i];
      if (pile.IsTop(cardKey)) {
        return true;
      }
    }
    return false;
  }

  public Card FindCard(CardKey cardKey) {
    foreach (Card card in EachCards()) {
      if (card == cardKey) { return card; }
    }
    return null;
  }

  IEnumerator<TableauPileItem> GetEnumerator() {
    for(int i = 0; i != _piles.Length; ++i) {
      yield return new TableauPileItem((TableauIdx)i, _piles[i]);
    }
  }

  public IEnumerable<TableauItem> EachItemsByLevel() {  // each items by level.
    // Row by row: index 0 of every pile, then index 1, and so on, until no pile reaches the index.
    // For example, heights 1 and 2 yield (0,0), (1,0), (1,1).
    for (var idx = (PileIdx)0; ; idx = (PileIdx)((int)idx + 1)) {
      var done = true;
      foreach (TableauPileItem item in this) {
        if (item.Pile.HasAt(idx)) {
          done = false;
          yield return new TableauItem(item.TableauIdx, idx, item.Pile[idx]);
        }
      }
      if (done) { break; }
    }
  }

  public IEnumerable<Card> EachBaseCards() {  // each base cards of each Tableau.
    int i = 0;
    while (i != _piles.Length) {
      Pile pile = _piles[i];
      if (!pile.Empty) {
        yield return pile[0];
      }
      ++i;
    }
  }

  public IEnumerable<TableauItem> EachTopItems() {
    int i = 0;
    while (i != _piles.Length) {
      Pile pile = _piles[i];
      // LastIdx is invalid only for an empty pile, so empty piles are skipped.
      if (pile.LastIdx.IsValid()) {
        yield return new TableauItem((TableauIdx)i, pile.LastIdx, pile.Top());
      }
      ++i;
    }
  }

  public IEnumerable<Card> EachTopCards() {
    int i = 0;
    while (i != _piles.Length) {
      Pile pile = _piles[i];
      if (!pile.Empty) {
        yield return pile.Top();
      }
      ++i;
    }
  }

  public IEnumerable<TableauItem> EachFaceUpItems() {
    foreach(TableauItem item in EachItems()) {
      if(item.Card.IsFaceUp()) {
        yield return item;
      }
    }
  }

  public IEnumerable<Card> EachFaceUpCards() {
    foreach (Card card in EachCards()) {
      if (card.IsFaceUp()) {
        yield return card;
      }
    }
  }

  public IEnumerable<TableauItem> EachFUBItems() {
    for (int i = 0; i != _piles.Length; ++i) {
      Pile pile = _piles[i];
      PileItem fub = pile.FUB();
      // Piles whose FUB() has no value are skipped, so there is at most one item per pile.
      if (!fub.HasValue) { continue; }
      yield return new TableauItem((TableauIdx)i, fub.Idx, fub.Card);
    }
  }

  public IEnumerable<TableauItem> EachItems() {
    int i = 0;
    while (i != _piles.Length) {
      Pile pile = _piles[i];
      int j = 0;
      // Within each pile, cards go from index 0 upward.
      while (j != pile.Count) {
        Card card = pile[(PileIdx)j];
        yield return new TableauItem((TableauIdx)i, (PileIdx)j, card);
        ++j;
      }
      ++i;
    }
  }

  public IEnumerable<Card> EachCards() {
    int i = 0;
    while (i != _piles.Length) {
      Pile pile = _piles[i];
      for (int j = 0; j != pile.Count; ++j) {
        yield return pile[(PileIdx)j];
      }
      ++i;
    }
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return GetEnumerator();
  }
  IEnumerator<TableauPileItem> IEnumerable<TableauPileItem>.GetEnumerator() {
    return GetEnumerator();
  }
}
}
