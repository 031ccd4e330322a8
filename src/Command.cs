/*
 * Base class of player commands (draw, recycle, move, face-up) with type tests and as-casts; each
 * As method gives null when the command is of another kind.
 */
namespace Solitaire
{
  public abstract class Command
  {
    public bool IsDraw() => this is DrawCommand;

    public bool IsRecycle() => this is RecycleCommand;

    public bool IsMove() => this is MoveCommand;

    public bool IsFaceUp() => this is FaceUpCommand;

    public DrawCommand AsDraw() => this as DrawCommand;

    public RecycleCommand AsRecycle() => this as RecycleCommand;

    public MoveCommand AsMove() => this as MoveCommand;

    public FaceUpCommand AsFaceUp() => this as FaceUpCommand;
  }
}
