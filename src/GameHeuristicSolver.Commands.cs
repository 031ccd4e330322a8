/*
 * Builds hint recommendations by running a fixed sequence of rule methods against a GameCore and
 * yielding the commands each rule finds. The order of rules in CommandsNow is the priority order,
 * so the first result is the top recommendation. Rules read the board through GameCore but treat
 * _assumedWasteTop as the waste top card. This lets Commands run the rules again with another
 * stock or waste card assumed on top, to test whether drawing could lead to a move. Results are
 * lazy iterators, so each enumeration evaluates the rules again against the current board.
 */
using System;
using System.Collections.Generic;

namespace Solitaire
{
    public class GameHeuristicSolver
    {
        private GameCore _gc;
        /// <summary>
        /// The card the rules treat as the waste top, or null for an empty waste; it is never read
        /// back from the board, so it can name a card still in the stock or deeper in the waste.
        /// </summary>
        private CardKey? _assumedWasteTop;

        /// <summary>
        ///     Usage.
        ///     <code>commands = new GameHeuristicSolver(gc).Commands(false);</code>
        /// </summary>
        public GameHeuristicSolver(GameCore gc)
        {
            _gc = gc;
            // Only a non-null top is stored, so an empty waste leaves the field null.
            var wasteTop = gc.Waste.Top();
            if (wasteTop != null)
            {
                _assumedWasteTop = wasteTop;
            }
        }

        /// <summary>
        /// Used by Commands to ask what the rules would find if assumedWasteTop were the waste top.
        /// </summary>
        public GameHeuristicSolver(GameCore gc, CardKey? assumedWasteTop)
        {
            _gc = gc;
            _assumedWasteTop = assumedWasteTop;
        }

        public static IEnumerable<Command> RecommendCommands(GameCore gc, bool checkAvailableHint)
        {
            var solver = new GameHeuristicSolver(gc);
            return solver.Commands(checkAvailableHint);
        }

        public static Command RecommendCommand(GameCore gc, bool checkAvailableHint)
        {
            // The first command in rule order is the recommendation, or null when no rule yields
            // anything.
            return RecommendCommands(gc, checkAvailableHint).FirstOrDefault();
        }

        /// <summary>
        /// Returns the first recommended move whose source is not the waste, or null when only
        /// draws, recycles or waste moves are found.
        /// </summary>
        public static MoveCommand RecommendMoveFromNotWaste(GameCore gc)
        {
            var commands = RecommendCommands(gc, false);
            Command move;
            commands.Find(
                x => x.IsMove() && !CardHelper.IsWaste(x.AsMove().Move.From),
                out move);
            if (move == null)
                return null;
            return move.AsMove();
        }


        static IEnumerable<Command> Begin()
        {
            yield break;
        }

        /// <summary>
        /// Lists the cards that could become the waste top by drawing or recycling. With draw-1
        /// every stock card, in ToReversedList order, and every waste card qualifies. With draw-3
        /// only every third card is collected, because draws turn cards over in groups of three.
        /// </summary>
        static List<CardKey> GetAccessibleCards(GameCore gc)
        {
            var is3 = gc.DrawRule.Is3();

            var result = new List<CardKey>();
            if (!is3)
            {
                foreach (var item in gc.Stock.ToReversedList())
                    result.Add(item.Card);
                foreach (var item in gc.Waste.ToList())
                    result.Add(item.Card);
            }
            else
            {
                var wasteTop = gc.Waste.Top();
                if (wasteTop != null)
                    result.Add(wasteTop);
                // Example: 7 stock cards add the cards at counts 3 and 6; i ends at 7, so the
                // short last group also adds Stock.FirstOrDefault.
                var i = 0;
                foreach (var item in gc.Stock.ToReversedList())
                {
                    if (++i % 3 == 0)
                        result.Add(item.Card);
                }

                if (i % 3 != 0)
                {
                    var last = gc.Stock.FirstOrDefault();
                    if (last != null)
                        result.Add(last);
                }

                // Waste cards are counted from 1 in ToList order, and every third one is added.
                i = 0;
                foreach (var item in gc.Waste.ToList())
                {
                    if (++i % 3 == 0)
                        result.Add(item.Card);
                }

                // i is not reset, so this pass over the stock continues the waste count; with 4
                // waste cards the count starts at 5 and the stock cards at counts 6, 9 and so on
                // are added.
                foreach (var item in gc.Stock.ToReversedList())
                {
                    if (++i % 3 == 0)
                        result.Add(item.Card);
                }
            }

            return result;
        }


        /// <summary>
        /// Runs every rule in priority order and yields each command found. Aces to the foundation
        /// come first, then a draw into an empty waste, kings to empty piles and tableau moves.
        /// Foundation moves follow, then foundation-to-tableau moves, then a draw over a non-empty
        /// waste, and recycling comes last.
        /// </summary>
        IEnumerable<Command> CommandsNow()
        {
            foreach (var ev in RuleAceToFound())
                yield return ev;

            {
                var x = RuleDrawIfWasteEmpty();
                if (x != null)
                    yield return x;
            }

            foreach (var ev in RuleTableauKingToEmptyTableau())
                yield return ev;

            foreach (var ev in RuleTableauWithHiddenCardToVisibleCard())
                yield return ev;

            {
                var ev = RuleNonAceWasteToTableau();
                if (ev != null)
                    yield return ev;
            }

            foreach (var ev in RuleTableauWithNoHiddenCardToTableau())
                yield return ev;

            foreach (var ev in RuleNonAceTableauToFoundWhenHiddenCardExists())
                yield return ev;

            foreach (var ev in RuleSplitTableauToAllowMoveToFound())
                yield return ev;

            foreach (var ev in RuleNonAceTableauToFoundNoHiddenCard())
                yield return ev;

            {
                var ev = RuleNonAceWasteToFound();
                if (ev != null)
                    yield return ev;
            }

            foreach (var ev in RuleFoundToTableauSoWasteCanMove())
                yield return ev;

            foreach (var c in RuleFoundToTableauSoTableauCanTurnOver())
                yield return c;

            {
                var x = RuleDrawIfWasteIsNotEmpty();
                if (x != null)
                    yield return x;
            }

            {
                // recycle はパスしのぎ
                var x = RuleRecycle();
                if (x != null)
                    yield return x;
            }
        }

        /// <param name="checkAvailableHint">
        ///     左の Hint ボタンの探索処理で使用。
        ///     CommandsNow を返した結果、Command がまったく見つからない場合に、
        ///     山札かリサイクルにカードがあると、「Best Hint Available」とはみなさない。
        /// </param>
        public IEnumerable<Command> Commands(bool checkAvailableHint)
        {
            // Before any recycle has happened the availability check is switched off and every
            // command is yielded.
            if (_gc.Stat.RecycleCount == 0)
                checkAvailableHint = false;

            // commands is lazy, so each foreach below runs the rules again from the start.
            var commands = CommandsNow();

            if (!checkAvailableHint)
            {
                foreach (var command in commands)
                    yield return command;
                yield break;
            }

            // With the check on, an empty rule result yields nothing.
            var first = commands.FirstOrDefault();
            if (first == null)
                yield break;

            bool containsMoveCommand = false;
            foreach (var c in commands)
            {
                if (c.IsMove())
                {
                    containsMoveCommand = true;
                    break;
                }
            }

            // A real move exists, so the whole list is returned, draws included.
            if (containsMoveCommand)
            {
                foreach (var c in commands)
                    yield return c;
                yield break;
            }

            // Only draws or a recycle were found, so each accessible card is tried as the assumed
            // waste top to see whether the rules would then find a move.
            var cardsOnWasteAndRecycle = GetAccessibleCards(_gc);
            foreach (var card in cardsOnWasteAndRecycle)
            {
                // The current waste top was already covered by CommandsNow above.
                if (_assumedWasteTop != null && card == _assumedWasteTop.Value)
                    continue;
                // Passing false keeps the nested solver from starting this search again.
                var solver2 = new GameHeuristicSolver(_gc, card);
                var commands2 = solver2.Commands(false);
                foreach (var cmd in commands2)
                {
                    if (cmd.IsMove())
                    {
                        containsMoveCommand = true;
                        break;
                    }
                }

                if (containsMoveCommand)
                    break;
            }

            // When no accessible card leads to a move, nothing is yielded, and GameHinter treats
            // that as no hint being available.
            if (containsMoveCommand)
            {
                foreach (var c in commands)
                    yield return c;
                yield break;
            }
        }


        #region Commands

        /// <summary>
        /// Returns a move of the card to the tableau location that FindTargetCardLoc picks, or null
        /// when there is none.
        /// </summary>
        MoveCommand NewTableauMoveCommand(CardKey cardKey)
        {
            var targetLoc = _gc.Tableau.FindTargetCardLoc(cardKey);
            if (targetLoc == null)
                return null;

            return _gc.NewMoveCommand(cardKey, targetLoc);
        }

        MoveCommand NewFoundMoveCommand(CardKey cardKey)
        {
            var targetLoc = _gc.Foundation.FindTargetCardLoc(cardKey);
            if (targetLoc == null)
                return null;

            return _gc.NewMoveCommand(cardKey, targetLoc);
        }

        /// <summary>
        /// Builds a foundation move for the assumed waste top only when the predicate accepts it;
        /// otherwise returns null.
        /// </summary>
        MoveCommand NewWasteTopToFoundMoveCommand(Func<CardKey, bool> where)
        {
            if (_assumedWasteTop == null)
                return null;
            var key = _assumedWasteTop.Value;
            if (!where(key))
                return null;

            return NewFoundMoveCommand(key);
        }

        #endregion

        #region RuleMethods

        // 積極的に、Found へ Ace を移動
        IEnumerable<MoveCommand> RuleAceToFound()
        {
            // The IsOnFound check keeps an ace that already lies on a foundation pile from being
            // offered again.
            foreach (var card in _gc.EachTopCards())
            {
                if (!card.Key.Rank.IsA())
                    continue;
                if (_gc.IsOnFound(card.Key))
                    continue;
                var ev = NewFoundMoveCommand(card);
                if (ev != null)
                    yield return ev;
            }
        }

        /// <summary>
        /// Draws only when the waste is empty and the stock still has cards.
        /// </summary>
        DrawCommand RuleDrawIfWasteEmpty()
        {
            if (!_gc.Waste.Empty())
                return null;

            if (_gc.Stock.Empty())
                return null;

            return new DrawCommand();
        }

        IEnumerable<MoveCommand> RuleTableauKingToEmptyTableau()
        {
            // Only the first empty pile is used as the target; when there is no empty pile, the
            // rule yields nothing.
            var emptyTableauIdx = _gc.Tableau.TryGetFirstEmptyTableauIdx();
            if (emptyTableauIdx == TableauIdx.Invalid)
                yield break;

            var targetLoc = TableauCardLoc.Base(emptyTableauIdx);

            foreach (var tup in _gc.Tableau.EachFUBItems())
            {
                var key = tup.Card.Key;
                if (!key.Rank.IsK())
                    continue;
                // Kings whose PileIdx is on base are skipped, so only kings with cards below them
                // are offered.
                if (tup.PileIdx.IsOnBase())
                    continue;

                var ev = _gc.NewMoveCommand(key, targetLoc);
                if (ev != null)
                    yield return ev;
            }
        }

        /// <summary>
        /// Offers a tableau move for each EachFUBItems card that is not on base.
        /// </summary>
        IEnumerable<MoveCommand> RuleTableauWithHiddenCardToVisibleCard()
        {
            foreach (var tup in _gc.Tableau.EachFUBItems())
            {
                if (tup.PileIdx.IsOnBase())
                    continue;
                var ev = NewTableauMoveCommand(tup.Card);
                if (ev != null)
                    yield return ev;
            }
        }

        /// <summary>
        /// Suggests moving the assumed waste top to the tableau unless it is an ace, since aces are
        /// left to the foundation rules.
        /// </summary>
        MoveCommand RuleNonAceWasteToTableau()
        {
            if (_assumedWasteTop == null)
                return null;
            var key = _assumedWasteTop.Value;
            if (key.Rank.IsA())
                return null;

            return NewTableauMoveCommand(key);
        }

        /// <summary>
        /// Offers foundation moves for non-ace tableau tops that are not on base; tops on base come
        /// later in RuleNonAceTableauToFoundNoHiddenCard, after the split rule.
        /// </summary>
        IEnumerable<MoveCommand> RuleNonAceTableauToFoundWhenHiddenCardExists()
        {
            foreach (var tup in _gc.Tableau.EachTopItems())
            {
                if (tup.PileIdx.IsOnBase())
                    continue;

                var cardToMove = tup.Card;
                if (cardToMove.Rank.IsA())
                    continue;

                var ev = NewFoundMoveCommand(cardToMove);
                if (ev != null)
                    yield return ev;
            }
        }

        IEnumerable<MoveCommand> RuleNonAceTableauToFoundNoHiddenCard()
        {
            foreach (var tup in _gc.Tableau.EachTopItems())
            {
                if (!tup.PileIdx.IsOnBase())
                    continue;

                var cardToMove = tup.Card;
                if (cardToMove.Rank.IsA())
                    continue;

                var ev = NewFoundMoveCommand(cardToMove);
                if (ev != null)
                    yield return ev;
            }
        }

        /// <summary>
        ///     tableau を分割して、最上部のカードが found に移動できるようにする
        /// </summary>
        IEnumerable<MoveCommand> RuleSplitTableauToAllowMoveToFound()
        {
            foreach (var tup in _gc.Tableau.EachFaceUpItems())
            {
                if (tup.PileIdx.IsOnBase())
                    continue;

                // The card at PileIdx minus one in the same pile; skipping base items keeps this
                // index from going below the base. Example: a face-up card at PileIdx 4 checks the
                // card at 3.
                var upCardIdx = (PileIdx) ((int) tup.PileIdx - 1);
                var upCardTableauLoc = new TableauCardLoc(tup.TableauIdx, upCardIdx);
                var upCard = _gc.Tableau.FindCard(upCardTableauLoc);

                // Moving tup.Card to another pile is offered only when that neighbouring card has
                // a foundation target.
                if (_gc.Foundation.FindTargetCardLoc(upCard) == null)
                    continue;

                var ev = NewTableauMoveCommand(tup.Card);
                if (ev != null)
                    yield return ev;
            }
        }

        MoveCommand RuleNonAceWasteToFound()
        {
            return NewWasteTopToFoundMoveCommand(card => !card.Rank.IsA());
        }

        /// <summary>
        /// Offers moving a foundation top card back to the tableau when it has a tableau target and
        /// CanPutOnInTableau holds for it and the assumed waste top, giving the waste card
        /// somewhere to go.
        /// </summary>
        IEnumerable<MoveCommand> RuleFoundToTableauSoWasteCanMove()
        {
            if (_assumedWasteTop == null)
                yield break;
            var wasteTop = _assumedWasteTop.Value;

            foreach (var topCardOfFound in _gc.Foundation.EachTopCards())
            {
                var loc = _gc.Tableau.FindTargetCardLoc(topCardOfFound);
                if (loc == null)
                    continue;
                if (!CardHelper.CanPutOnInTableau(topCardOfFound.Key, wasteTop))
                    continue;

                var ev = _gc.NewMoveCommand(topCardOfFound, loc);
                if (ev != null)
                    yield return ev;
            }
        }

        /// <summary>
        /// For each foundation top card with a tableau target, offers at most one move back. The
        /// move is offered only if some EachFUBItems card in another pile, not on base, passes
        /// CanPutOnInTableau with it.
        /// </summary>
        IEnumerable<MoveCommand> RuleFoundToTableauSoTableauCanTurnOver()
        {
            foreach (var topCardOfFound in _gc.Foundation.EachTopCards())
            {
                var loc = _gc.Tableau.FindTargetCardLoc(topCardOfFound);
                if (loc == null)
                    continue;

                // 相補となるカードの移動先と移動元が同じでは効果がない　
                foreach (var tup in _gc.Tableau.EachFUBItems())
                {
                    if (loc.TableauIdx == tup.TableauIdx)
                        continue;
                    if (tup.PileIdx.IsOnBase())
                        continue;

                    if (CardHelper.CanPutOnInTableau(topCardOfFound.Key, tup.Card))
                    {
                        var ev = _gc.NewMoveCommand(topCardOfFound, loc);
                        if (ev != null)
                            yield return ev;
                        // One matching tableau card is enough; the break stops the same move from
                        // being yielded again.
                        break;
                    }
                }
            }
        }

        /// <summary>
        ///     山札が非空、ウエストも非空なていれば山めくり
        /// </summary>
        DrawCommand RuleDrawIfWasteIsNotEmpty()
        {
            // A draw over a non-empty waste ranks below every move rule; the empty-waste draw was
            // offered near the top.
            if (_gc.Stock.Empty() || _gc.Waste.Empty())
                return null;

            return new DrawCommand();
        }

        /// <summary>
        /// Recycles only when the stock is used up and the waste has cards to turn back.
        /// </summary>
        RecycleCommand RuleRecycle()
        {
            if (!_gc.Stock.Empty())
                return null;
            if (_gc.Waste.Empty())
                return null;

            return new RecycleCommand();
        }

        /// <summary>
        /// Offers tableau moves for EachFUBItems cards that are on base, excluding kings.
        /// </summary>
        IEnumerable<MoveCommand> RuleTableauWithNoHiddenCardToTableau()
        {
            foreach (var tup in _gc.Tableau.EachFUBItems())
            {
                if (!tup.PileIdx.IsOnBase())
                    continue;

                var tableauCard = tup.Card;
                if (tableauCard.Rank.IsK())
                    continue;

                var ev = NewTableauMoveCommand(tableauCard);
                if (ev != null)
                    yield return ev;
            }
        }

        #endregion
    }
}
