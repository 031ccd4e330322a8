/*
 * A recycle outcome that holds, as a list, the card moves the recycle produced.
 */
using System.Collections.Generic;

namespace Solitaire
{
  public class RecycleResult : CommandResult
  {
    public readonly List<CardMove> Moves;

    public RecycleResult(List<CardMove> moves)
    {
      Moves = moves;
    }
  }
}
