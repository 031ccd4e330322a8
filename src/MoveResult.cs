/*
 * Pairs a move command with the card moves it caused.
 */
namespace Solitaire
{
  public class MoveResult : CommandResult
  {
    public readonly MoveCommand Command;
    public readonly CardMove[] Moves;

    public MoveResult(MoveCommand command, CardMove[] moves)
    {
      Command = command;
      Moves = moves;
    }
  }
}
