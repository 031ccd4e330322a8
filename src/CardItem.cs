/*
 * Pairs a card with its position in a pile; a null card means the item holds no value.
 */
namespace Solitaire
{
  public struct CardItem
  {
    public readonly PileIdx PileIdx;
    public readonly Card Card;

    public CardItem(PileIdx pileIdx, Card card)
    {
      PileIdx = pileIdx;
      Card = card;
    }

    public bool HasValue => Card != null;
  }
}
