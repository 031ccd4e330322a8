/*
 * Encodes a card as one byte from 1 to 52, with 0 as Invalid. Rank, suit and color are computed
 * from that byte, and only the byte is written to JSON.
 */
using System;
using Newtonsoft.Json;

namespace Solitaire
{
  public struct CardKey : IEquatable<CardKey>
  {
    public static readonly CardKey Invalid = new CardKey(0);

    public readonly byte Value;

    [JsonConstructor]
    public CardKey(byte value)
    {
      Value = value;
    }

    public CardKey(CardRank rank, CardSuit suit)
    {
      // Value = suit * 13 + rank, the inverse of Rank and Suit below, so ranks must start at 1 for
      // the values to land in 1..52.
      Value = (byte)((int)suit * 13 + (int)rank);
    }

    [JsonIgnore] public int Index => Value - 1;

    /// <summary>
    /// Example: Value 27 gives rank (26 % 13) + 1 = 1 and suit 26 / 13 = 2. Value 0 gives rank 0
    /// and suit 0, so check IsValid before relying on either.
    /// </summary>
    [JsonIgnore] public CardRank Rank => (CardRank)((Value - 1) % 13 + 1);

    [JsonIgnore] public CardSuit Suit => (CardSuit)((Value - 1) / 13);

    /// <summary>
    /// Odd suit values are red and even ones are black.
    /// </summary>
    [JsonIgnore] public CardColor Color => ((int)Suit & 1) == 1 ? CardColor.Red : CardColor.Black;

    [JsonIgnore] public bool IsValid => Value >= 1 && Value <= 52;

    public bool IsA() => Rank.IsA();

    public bool IsJQK() => Rank.IsJQK();

    /// <summary>
    /// otherがこのカードの次のランクかどうか
    /// </summary>
    public bool IsUpperRank(CardKey other) => (int)other.Rank == (int)Rank + 1;

    public bool Equals(CardKey other) => Value == other.Value;

    public override bool Equals(object obj) => obj is CardKey other && Equals(other);

    public override int GetHashCode() => Value;

    public static bool operator ==(CardKey a, CardKey b) => a.Value == b.Value;

    public static bool operator !=(CardKey a, CardKey b) => a.Value != b.Value;

    public override string ToString() => IsValid ? Suit.ToString() + Rank : "Invalid";
  }
}
