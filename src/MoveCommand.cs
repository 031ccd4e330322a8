/*
 * Wraps one card move; IsEmptyingTableauMoveExceptK is true when a card other than a king leaves a
 * tableau's bottom slot.
 */
namespace Solitaire
{
  public class MoveCommand : Command
  {
    public readonly CardMove Move;

    public MoveCommand(CardMove move)
    {
      Move = move;
    }

    public bool IsEmptyingTableauMoveExceptK() =>
      Move.From.IsTableau() && Move.From.PileIdx.IsOnBase() && !Move.Key.Rank.IsK();
  }
}
