/*
 * Static helpers for card rules: location type tests and casts, the tableau and foundation
 * stacking rules, parsing of one-letter suit and rank codes, and enumeration of every key, suit
 * and rank. On an unknown letter the parse methods log an error and fall back to clubs or ace
 * instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
  public static class CardHelper
  {
    public static bool IsWaste(CardLoc loc) => loc.IsWaste();

    public static bool IsStock(CardLoc loc) => loc.IsStock();

    public static bool IsFound(CardLoc loc) => loc.IsFound();

    public static bool IsTableau(CardLoc loc) => loc.IsTableau();

    public static WasteCardLoc AsWaste(CardLoc loc) => loc as WasteCardLoc;

    public static StockCardLoc AsStock(CardLoc loc) => loc as StockCardLoc;

    public static FoundCardLoc AsFound(CardLoc loc) => loc as FoundCardLoc;

    public static TableauCardLoc AsTableau(CardLoc loc) => loc as TableauCardLoc;

    public static bool IsOnBase(this PileIdx idx) => idx == PileIdx.First;

    /// <summary>
    /// A card goes onto a tableau card of the other color that is exactly one rank higher: a red 6
    /// onto a black 7 passes, but a black 6 or a red 5 onto it does not.
    /// </summary>
    public static bool CanPutOnInTableau(CardKey target, CardKey src) =>
      target.Color != src.Color && (int)src.Rank == (int)target.Rank - 1;

    /// <summary>
    /// A foundation takes the same suit one rank up, through IsUpperRank: hearts 3 onto hearts 2
    /// passes, and hearts 4 onto hearts 2 does not.
    /// </summary>
    public static bool CanPutOnInFoundation(CardKey target, CardKey src) =>
      target.Suit == src.Suit && target.IsUpperRank(src);

    public static CardSuit ParseSuit(char c)
    {
      switch (c)
      {
        case 'C': return CardSuit.C;
        case 'D': return CardSuit.D;
        case 'S': return CardSuit.S;
        case 'H': return CardSuit.H;
      }
      Debug.LogError("invalid suit: " + c);
      return CardSuit.C;
    }

    public static CardRank ParseRank(char c)
    {
      switch (c)
      {
        case 'A': return CardRank.A;
        case 'T': return CardRank._10;
        case 'J': return CardRank.J;
        case 'Q': return CardRank.Q;
        case 'K': return CardRank.K;
      }
      // A digit is cast straight to a rank, so '7' - '0' gives CardRank 7; ten is written 'T', not
      // as a digit.
      if (c >= '2' && c <= '9')
        return (CardRank)(c - '0');

      Debug.LogError("invalid rank: " + c);
      return CardRank.A;
    }

    /// <summary>
    /// Values 1 to 52 walk each suit's 13 ranks in turn, one suit after another; 0 is
    /// CardKey.Invalid and is skipped.
    /// </summary>
    public static IEnumerable<CardKey> EachKey()
    {
      for (byte i = 1; i <= 52; i++)
        yield return new CardKey(i);
    }

    /// <summary>
    /// Counts the enum from C up to H, yielding every suit value between them.
    /// </summary>
    public static IEnumerable<CardSuit> EachSuit()
    {
      for (var suit = CardSuit.C; suit <= CardSuit.H; suit++)
        yield return suit;
    }

    /// <summary>
    /// Counts down from K to A, giving every rank in descending order.
    /// </summary>
    public static IEnumerable<CardRank> EachRankReverse()
    {
      for (var rank = CardRank.K; rank >= CardRank.A; rank--)
        yield return rank;
    }

    /// <summary>
    /// The rank index is zero-based (value minus one), as in CardKey.Index; suit and color indexes
    /// are the raw enum values.
    /// </summary>
    public static int Index(this CardRank rank) => (int)rank - 1;

    public static int Index(this CardSuit suit) => (int)suit;

    public static int Index(this CardColor color) => (int)color;

    public static bool IsA(this CardRank rank) => rank == CardRank.A;

    public static bool IsK(this CardRank rank) => rank == CardRank.K;

    public static bool IsJQK(this CardRank rank) => rank >= CardRank.J;

    public static CardKey[] Keys(this Card[] cards)
    {
      var keys = new CardKey[cards.Length];
      for (int i = 0; i != cards.Length; i++)
        keys[i] = cards[i].Key;
      return keys;
    }
  }
}
