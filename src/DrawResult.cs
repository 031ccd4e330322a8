/*
 * A draw outcome that lists the card moves the draw produced.
 */
namespace Solitaire
{
  public class DrawResult : CommandResult
  {
    public readonly CardMove[] Moves;

    public DrawResult(CardMove[] moves)
    {
      Moves = moves;
    }
  }
}
