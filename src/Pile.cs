/*
 * An ordered stack of cards, with index 0 at the bottom and the last index on top, paired with a
 * PileCounter that tallies the ranks and suits held. Each mutating method updates the list and the
 * counter together. This lets Contains, FindCard, TryGetCardKeysFrom and PopFrom reject a key
 * quickly when its rank or suit count is zero, before scanning the list. Misses are reported as
 * false, null, default or an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solitaire
{
  /// <summary>
  /// A default PileItem has a null Card, so HasValue is false; FUB returns it when no card is face
  /// up.
  /// </summary>
  public struct PileItem
  {
    public PileIdx Idx;
    public Card Card;
    public bool HasValue => Card != null;
  }

  /// <summary>
  /// PileにあるCardKeyの含有数をCardのSuitとRankでカウントするクラス
  /// </summary>
  public class PileCounter
  {
    /// <summary>
    /// Ranks are stored at rank minus one, so ranks 1 to 13 use slots 0 to 12; suits use the suit
    /// value directly across four slots.
    /// </summary>
    readonly int[] _ranks = new int[13];
    readonly int[] _suits = new int[4];

    public PileCounter()
    {
    }

    /// <summary>
    /// This is only a filter. A nonzero rank count and a nonzero suit count can come from different
    /// cards; a pile holding a 3 of one suit and a 7 of another passes for the 7 of the first suit.
    /// Callers therefore still scan the list.
    /// </summary>
    public bool MaybeContains(CardKey key)
    {
      // num of key.rank cards things is 0?
      if (_ranks[(int)key.Rank - 1] == 0)
        return false;

      // num of key.suit cards things is 0?
      if (_suits[(int)key.Suit] == 0)
        return false;

      return true;
    }

    public void Add(CardKey key)
    {
      ++_ranks[(int)key.Rank - 1];
      ++_suits[(int)key.Suit];
    }

    public void Remove(CardKey key)
    {
      --_ranks[(int)key.Rank - 1];
      --_suits[(int)key.Suit];
    }

    public void Clear()
    {
      _ranks.Initialize();
      _suits.Initialize();
    }
  }

  public class Pile : IEnumerable<Card>
  {
    readonly List<Card> _cards = new List<Card>(10);
    readonly PileCounter _counter = new PileCounter();

    public Pile()
    {
    }

    public Card this[PileIdx idx] => _cards[(int)idx];

    /// <summary>
    /// 空かどうかを判定する
    /// </summary>
    public bool Empty => _cards.Count == 0;


    /// <summary>
    /// カードの枚数を取得する
    /// </summary>
    public int Count => _cards.Count;

    /// <summary>
    /// 指定のIndexが有効かどうかを判定する
    /// </summary>
    /// <returns></returns>
    public bool HasAt(PileIdx idx) => (int)idx < _cards.Count;

    /// <summary>
    /// 最後のIndex返し、ない場合は-1を返すプロパティ
    /// </summary>
    public PileIdx LastIdx => Empty ? PileIdx.Invalid : ((PileIdx)Count - 1);

    /// <summary>
    /// Cardが属するかどうかを判定する
    /// </summary>
    /// <param name="cardKey"></param>
    /// <returns></returns>
    public bool Contains(CardKey cardKey)
    {
      if (!_counter.MaybeContains(cardKey))
        return false;

      for (int i = 0; i != _cards.Count; i++)
      {
        var card = _cards[i];
        if (card.Key == cardKey)
          return true;
      }
      return false;
    }

    /// <summary>
    /// CardがあるPileIdxとCardを返す
    /// </summary>
    /// <param name="cardKey"></param>
    /// <returns></returns>
    public CardItem FindCard(CardKey cardKey)
    {
      if (!_counter.MaybeContains(cardKey))
        return default;

      for (int i = 0; i != _cards.Count; i++)
      {
        var card = _cards[i];
        if (card.Key == cardKey)
          return new CardItem((PileIdx)i, card);
      }

      return default;
    }

    /// <summary>
    /// PileIdxからcardを辿って返す
    /// </summary>
    public Card FindCard(PileIdx idx)
    {
      var i = idx.ToValue();
      if (i < 0 || i >= Count)
      {
        Debug.LogWarning("index out of range.");
        return null;
      }
      return this[idx];
    }

    /// <summary>
    /// CardがTopにあるかどうかを判定する
    /// </summary>
    /// <param name="cardKey"></param>
    /// <returns></returns>
    public bool IsTop(CardKey cardKey)
    {
      if (Empty)
        return false;

      // The top card is converted to CardKey before being compared with the key.
      return (CardKey)_cards[Count - 1] == cardKey;
    }

    /// <summary>
    /// Topのカードを返す
    /// </summary>
    /// <returns></returns>
    public Card Top() => !Empty ? _cards[_cards.Count - 1] : null;


    public Card TopUnsafe() => _cards[_cards.Count - 1];

    /// <summary>
    /// Topから数えてn番目までのカードをすべて返す
    /// </summary>
    /// <param name="n"></param>
    /// <returns></returns>
    public Card[] TopN(int n)
    {
      // A request for fewer than one card, or an empty pile, gives an empty array, and n larger
      // than Count is clamped to Count.
      if (n < 1 || Empty)
        return new Card[0];

      var idx = this.LastIdx;

      n = Math.Min(n, Count);

      var cards = new Card[n];
      // Results are ordered top first; from a five-card pile, TopN(2) returns index 4 and then
      // index 3.
      for (int i = 0; i < n; i++)
      {
        var newIdx = (PileIdx)((int)idx - i);
        cards[i] = _cards[(int)newIdx];
      }

      return cards;
    }

    /// <summary>
    /// 次に追加した時のpileのidxを返す
    /// </summary>
    /// <returns></returns>
    public PileIdx NextPileIdx() => (PileIdx)_cards.Count;

    /// <summary>
    /// pileの中でFaceUpになっている一番下のカードを返します
    /// </summary>
    /// <returns></returns>
    public PileItem FUB()
    {
      // Scans from the bottom, so it returns the lowest face-up card with its index.
      for (int i = 0; i != _cards.Count; i++)
      {
        var card = _cards[i];
        if (card.IsFaceUp())
          return new PileItem() { Card = card, Idx = (PileIdx)i };
      }
      return default;
    }

    /// <summary>
    /// カードが見つからなかったらnullを返す
    /// </summary>
    /// <param name="cardKey"></param>
    /// <returns></returns>
    public CardKey[] TryGetCardKeysFrom(CardKey cardKey)
    {
      // Keys run from the found card up to the top, bottom first; a card at index 2 of a five-card
      // pile gives the keys at indices 2, 3 and 4.
      if (!_counter.MaybeContains(cardKey))
        return null;

      int i = 0;
      int len = _cards.Count;
      for (; i != len; i++)
      {
        var card = _cards[i];
        if (card.Key == cardKey)
          break;
      }

      // not found.
      if (i == len)
        return null;

      var keys = new CardKey[len - i];
      var start = i;
      for (; i != len; i++)
      {
        keys[i - start] = (CardKey)_cards[i];
      }

      return keys;
    }

    /// <summary>
    /// カードをTopに置く
    /// </summary>
    /// <param name="card"></param>
    public void PutOnTop(Card card)
    {
      // The counter must change with the list, or MaybeContains would reject cards the pile holds.
      _counter.Add((CardKey)card);
      _cards.Add(card);
    }

    /// <summary>
    /// カードをまとめてTopに置く
    /// </summary>
    /// <param name="cards"></param>
    public void PutOnTop(Card[] cards)
    {
      for (int i = 0; i != cards.Length; i++)
      {
        _counter.Add((CardKey)cards[i]);
      }
      _cards.AddRange(cards);
    }

    public void Set(Card[] cards)
    {
      // Both the list and the counter are reset before refilling through PutOnTop.
      _cards.Clear();
      _counter.Clear();
      PutOnTop(cards);
    }

    /// <summary>
    /// Topのカードを返して取り除く
    /// </summary>
    /// <returns></returns>
    public Card Pop()
    {
      var top = _cards.Pop();
      _counter.Remove((CardKey)top);
      return top;
    }

    /// <summary>
    /// たくさんのカードを一気に取り出す
    /// 間違ったカードが渡された場合は
    /// 0要素のカード列を返す
    /// </summary>
    /// <param name="cardKey"></param>
    /// <returns></returns>
    public Card[] PopFrom(CardKey cardKey)
    {
      // Example: a card at index 3 of a six-card pile returns indices 3 to 5, bottom first,
      // removes each from the counter, and leaves three cards.
      if (!_counter.MaybeContains(cardKey))
        return new Card[0];

      int i = 0;
      for (; i != _cards.Count; i++)
      {
        var card = _cards[i];
        if (card.Key == cardKey)
          break;
      }

      // cardKeyが見つからなかったら0要素の配列を返す
      if (i == _cards.Count)
        return new Card[0];

      var start = i;
      var result = new Card[_cards.Count - i];

      for (; i != _cards.Count; i++)
      {
        var card = _cards[i];
        result[i - start] = card;
        _counter.Remove((CardKey)card);
      }

      // Removal happens after the copy, and only the tail from start onward goes.
      _cards.RemoveRange(start, _cards.Count - start);

      return result;
    }


    /// <summary>
    /// Yields index and card pairs from the bottom up.
    /// </summary>
    public IEnumerable<CardItem> Each()
    {
      for (var i = 0; i < _cards.Count; i++)
      {
        yield return new CardItem((PileIdx)i, _cards[i]);
      }
    }

    /// <summary>
    /// Enumerating a Pile walks its list from bottom to top.
    /// </summary>
    IEnumerator<Card> IEnumerable<Card>.GetEnumerator() => _cards.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _cards.GetEnumerator();
  }
}
