/*
 * Counts game-core commands into the total stats. Every draw, move, recycle and undo adds one card
 * move; recycles and undos also increment their own counters.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Solitaire
{
    public class GameStatApplier : GameCoreEventListener
    {
        public override void Draw(DrawCommand command)
        {
            StatDB.Total.Inc(StatId.InGameMoveCard);
        }

        public override void Move(MoveCommand command)
        {
            StatDB.Total.Inc(StatId.InGameMoveCard);
        }

        public override void Recycle(RecycleCommand command)
        {
            StatDB.Total.Inc(StatId.InGameMoveCard);
            StatDB.Total.Inc(StatId.InGameRecycle);
        }

        public override void Undo(CommandResult commandResult)
        {
            StatDB.Total.Inc(StatId.InGameMoveCard);
            StatDB.Total.Inc(StatId.InGameUseUndo);
        }
    }
}
