/*
 * Hooks that GameCore calls after a move, draw, recycle or undo. The base class does nothing, and
 * the subclass forwards each hook through CheckAndCall to a public delegate field.
 */
using System;
using UnityEngine;

namespace Solitaire
{
  public class GameCoreEventListener
  {
    public GameCoreEventListener()
    {
    }

    public virtual void Move(MoveCommand command)
    { }

    public virtual void Draw(DrawCommand command)
    { }

    public virtual void Recycle(RecycleCommand command)
    { }

    public virtual void Undo(CommandResult commandResult)
    { }
  }

  public class GameCoreEventListenerWithAction : GameCoreEventListener
  {
    /// <summary>
    /// The fields are public and can be assigned or replaced at any time; each override passes the
    /// event argument on unchanged.
    /// </summary>
    public Action<MoveCommand> OnMove;
    public Action<DrawCommand> OnDraw;
    public Action<RecycleCommand> OnRecycle;
    public Action<CommandResult> OnUndo;

    public GameCoreEventListenerWithAction()
    {
    }

    public override void Move(MoveCommand command) => OnMove.CheckAndCall(command);

    public override void Draw(DrawCommand command) => OnDraw.CheckAndCall(command);

    public override void Recycle(RecycleCommand command) => OnRecycle.CheckAndCall(command);

    public override void Undo(CommandResult commandResult) => OnUndo.CheckAndCall(commandResult);
  }
}
