/*
 * Holds the four foundation piles and answers placement queries about them. FindTargetCardLoc
 * picks where a card would land: an ace goes to the first empty pile at index 0, and any other
 * card goes to the next free index of the pile whose bottom card has the same suit, provided its
 * top card passes IsUpperRank. CheckIsAllFull compares the card total across the piles with 52.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
  public class Foundation
  {
    readonly Pile[] _piles = new Pile[] { new Pile(), new Pile(), new Pile(), new Pile() };

    public Foundation()
    {
    }

    public Pile this[FoundIdx idx] => _piles[(int)idx];

    /// <summary>
    /// pile数を返す
    /// </summary>
    public int PileCount => _piles.Length;

    public bool IsTop(CardKey cardKey)
    {
      for (int i = 0; i != _piles.Length; i++)
      {
        var pile = _piles[i];
        if (pile.IsTop(cardKey))
          return true;
      }
      return false;
    }

    public bool Contains(CardKey cardKey) => _piles.Any(p => p.Contains(cardKey));

    public CardLoc FindTargetCardLoc(CardKey cardKey)
    {
      // Aces go to the first empty pile; with piles 0 and 1 filled, for example, an ace maps to
      // pile 2, index 0.
      if (cardKey.Rank.IsA())
      {
        for (int i = 0; i != _piles.Length; i++)
        {
          var pile = _piles[i];
          if (pile.Empty)
            return new FoundCardLoc((FoundIdx)i, (PileIdx)0);
        }

        Debug.LogError("cannot find target for aces: " + cardKey);
        return null;
      }

      for (int i = 0; i < _piles.Length; i++)
      {
        var pile = _piles[i];
        if (pile.Empty)
          continue;

        // The bottom card, at I00, fixes a pile's suit. The first pile that matches decides the
        // result, so a failed rank check returns null without trying the other piles.
        if (pile[PileIdx.I00].Suit == cardKey.Suit)
        {
          var topKey = pile.TopUnsafe().Key;
          if (topKey.IsUpperRank(cardKey))
            return new FoundCardLoc((FoundIdx)i, pile.NextPileIdx());
          else
            return null;
        }
      }

      return null;
    }

    public int CalNumOfCards()
    {
      int total = 0;
      for (int i = 0; i != _piles.Length; i++)
      {
        total += _piles[i].Count;
      }
      return total;
    }

    /// <summary>
    /// すべて詰まったかどうかを返す
    /// </summary>
    /// <returns></returns>
    public bool CheckIsAllFull() => CalNumOfCards() == 52;


    public IEnumerable<Card> EachTopCards()
    {
      for (int i = 0; i != _piles.Length; i++)
      {
        var pile = _piles[i];
        // Top() returns null for an empty pile, and such piles are skipped.
        var topCard = pile.Top();
        if (topCard == null)
          continue;

        yield return topCard;
      }
    }
  }
}
