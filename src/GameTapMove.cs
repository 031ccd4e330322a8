/*
 * Chooses the move for a tapped card. The waste top and tableau top cards try the foundation first
 * and then the tableau. Other face-up tableau cards and foundation top cards try only the tableau.
 * Any other card gets null.
 */
namespace Solitaire
{
    public static class GameTapMove
    {
        static MoveCommand NewFoundMoveCommand(GameCore gc, CardKey cardKey)
        {
            var targetLoc = gc.Foundation.FindTargetCardLoc(cardKey);
            if (targetLoc == null)
                return null;

            return gc.NewMoveCommand(cardKey, targetLoc);
        }

        static MoveCommand NewTableauMoveCommand(GameCore gc, CardKey cardKey)
        {
            var targetLoc = gc.Tableau.FindTargetCardLoc(cardKey);
            if (targetLoc == null)
                return null;

            return gc.NewMoveCommand(cardKey, targetLoc);
        }

        /// <summary>
        /// The foundation takes priority; returns null when neither target exists.
        /// </summary>
        static MoveCommand NewFoundTableauMoveCommand(GameCore gc, CardKey cardKey)
        {
            var ev = NewFoundMoveCommand(gc, cardKey);
            if (ev != null)
                return ev;

            ev = NewTableauMoveCommand(gc, cardKey);
            if (ev != null)
                return ev;

            return null;
        }

        public static MoveCommand RecommendMove(GameCore gc, CardKey cardKey)
        {
            if (gc.Waste.NotEmpty() && gc.Waste.Top() == cardKey)
            {
                return NewFoundTableauMoveCommand(gc, cardKey);
            }
            // Top cards are checked before other face-up cards, so a tableau top card gets the
            // foundation option.
            foreach (var card in gc.Tableau.EachTopCards())
            {
                if (card == cardKey)
                    return NewFoundTableauMoveCommand(gc, cardKey);
            }
            // A face-up card below the top of its pile is given tableau targets only.
            foreach (var card in gc.Tableau.EachFaceUpCards())
            {
                if (card == cardKey)
                    return NewTableauMoveCommand(gc, cardKey);
            }
            foreach (var card in gc.Foundation.EachTopCards())
            {
                if (card == cardKey)
                    return NewTableauMoveCommand(gc, cardKey);
            }

            return null;
        }
    }
}
