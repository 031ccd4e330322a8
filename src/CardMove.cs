/*
 * Records one card moving from one location to another; all fields are readonly.
 */
namespace Solitaire
{
  public class CardMove
  {
    public readonly CardKey Key;
    public readonly CardLoc From;
    public readonly CardLoc To;

    public CardMove(CardKey key, CardLoc from, CardLoc to)
    {
      Key = key;
      From = from;
      To = to;
    }
  }
}
