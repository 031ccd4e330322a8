/*
 * Wraps a fixed CardKey with a face-up flag that starts false, so a new card is face down until
 * FaceUp is called; it converts implicitly to its key.
 */
namespace Solitaire
{
  public class Card
  {
    public readonly CardKey Key;
    bool _isFaceUp;

    public Card(CardKey key)
    {
      Key = key;
    }

    public CardRank Rank => Key.Rank;
    public CardSuit Suit => Key.Suit;

    public void FaceUp() => _isFaceUp = true;

    public void FaceDown() => _isFaceUp = false;

    public bool IsFaceUp() => _isFaceUp;

    public bool IsFaceDown() => !_isFaceUp;

    public static implicit operator CardKey(Card card) => card.Key;
  }
}
