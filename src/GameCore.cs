/*
 * Runs a solitaire game by owning the 52 cards, the stock, waste, tableau, foundation, history and
 * scorer, and by applying commands to them. DoCommand sends each command to a private handler that
 * changes piles and score and returns a result. It then records the command in History and
 * CommandQueue, and after a move it turns up tableau cards as further commands. UndoCommand pops
 * History and reverses the matching handler. Listeners receive draw, recycle, move and undo
 * events. Load replays saved commands and then overwrites the score state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solitaire
{
  /// <summary>
  /// Thrown when a command cannot apply to the current state, such as drawing from an empty stock,
  /// recycling while the stock holds cards, or an unknown command kind.
  /// </summary>
  public class ValidationError : Exception
  {
    public ValidationError()
    {
    }

    public ValidationError(string msg) : base(msg)
    {
    }
  }

  /// <summary>
  /// One entry of CommandQueue. It pairs a result with whether it was done or undone, so a consumer
  /// can follow state changes in the order they happened.
  /// </summary>
  public struct QueueItem
  {
    public bool IsDo;
    public CommandResult Result;

    public QueueItem(CommandResult result, bool isDo = true)
    {
      Result = result;
      IsDo = isDo;
    }

    public bool IsUndo => !IsDo;
  }

  public class GameCoreStat
  {
    /// <summary>
    /// Incremented by Recycle and decremented by UndoRecycle, so it counts the recycles currently
    /// in effect.
    /// </summary>
    public int RecycleCount;
  }


  public class GameCore
  {
    public readonly DrawRule DrawRule;
    public readonly ScoreCalculator ScoreCalculator;

    /// <summary>
    /// Indexed by key number minus one, and the constructor puts key i at index i-1; LayoutInitDeal
    /// relies on the same mapping.
    /// </summary>
    public readonly Card[] Cards = new Card[52];
    public readonly Tableau Tableau = new Tableau();
    public readonly Foundation Foundation = new Foundation();
    public readonly Waste Waste = new Waste();
    public readonly Stock Stock = new Stock();
    public readonly History History = new History();
    /// <summary>
    /// Filled by DoCommand and UndoCommand, and cleared at the end of Load so replayed commands
    /// leave no entries.
    /// </summary>
    public readonly Queue<QueueItem> CommandQueue = new Queue<QueueItem>();
    public readonly GameCoreStat Stat = new GameCoreStat();

    readonly List<GameCoreEventListener> _eventListeners = new List<GameCoreEventListener>();

    public GameCore(DrawRule drawRule)
    {
      DrawRule = drawRule;
      ScoreCalculator = new ScoreCalculator(DrawRule);

      // The byte loop variable runs from 1 to 52, which are the key numbers passed to CardKey.
      for (byte i = 1; i <= Cards.Length; i++)
      {
        Cards[i - 1] = new Card(new CardKey(i));
      }
    }

    public int MoveCount => ScoreCalculator.MoveCount;
    public int Score => ScoreCalculator.TotalScore;


    /// <summary>
    /// Deserialize結果をロードして状態を復元する
    /// </summary>
    /// <param name="saveData"></param>
    public void Load(GameSavedData saveData)
    {
      // Replaying through DoCommand rebuilds piles, history and face-ups exactly as during play.
      // The saved score is loaded afterwards, replacing whatever the replay added; loading it
      // first would let the replay change it.
      if (saveData.Commands != null)
      {
        foreach (var command in saveData.Commands)
          DoCommand(command);
      }
      CommandQueue.Clear();

      if (saveData.Score != null)
      {
        ScoreCalculator.Load(saveData.Score);
      }
    }

    /// <summary>
    /// カード番号の配列からstockとtableauの初期配置を行う
    /// </summary>
    /// <param name="cards"></param>
    public void LayoutInitDeal(byte[] cards)
    {
      // s walks the deal array: entries 0 to 23 fill the stock and entries 24 to 51 fill the
      // tableau, since 1+2+...+7 is 28.
      int s = 0;

      var stockCards = new Card[24];
      for (; s != 24; s++)
      {
        stockCards[s] = Cards[cards[s] - 1];
      }
      Stock.Set(stockCards);

      // Pile i receives i+1 cards and only the last (j == i) is turned face up. For example, pile
      // 2 takes cards[27], cards[28] and cards[29], and cards[29] is face up.
      for (int i = 0; i < 7; i++)
      {
        for (int j = 0; j <= i; j++)
        {
          var card = Cards[cards[s++] - 1];
          if (i == j)
            card.FaceUp();

          Tableau[(TableauIdx)i].PutOnTop(card);
        }
      }
    }

    Pile GetPile(CardLoc cardLoc)
    {
      // Only waste, foundation and tableau locations resolve to a pile; any other location,
      // including a stock location, reaches the exception.
      if (cardLoc.IsWaste())
        return Waste.GetPileForced(Waste);

      if (cardLoc.IsFound())
        return Foundation[cardLoc.AsFound().FoundIdx];

      if (cardLoc.IsTableau())
        return Tableau[cardLoc.AsTableau().TableauIdx];

      throw new Exception("Critical Error!");
    }

    /// <summary>
    /// Pile.FindCard logs a warning and returns null when the location's index is outside the pile.
    /// </summary>
    public Card FindCardByLoc(CardLoc cardLoc) => GetPile(cardLoc).FindCard(cardLoc.PileIdx);


    /// <summary>
    /// カードの移動が1枚の場合は普通の移動。
    /// 2枚以上の場合はもともとのロケーションと移動先のロケーションが
    /// それぞれZIndexで増加するカードの移動情報を配列で返す。
    /// </summary>
    /// <param name="cards"></param>
    /// <param name="fromLoc"></param>
    /// <param name="toLoc"></param>
    /// <returns></returns>
    CardMove[] GenCardMoves(Card[] cards, CardLoc fromLoc, CardLoc toLoc)
    {
      if (cards.Length == 1)
      {
        return new CardMove[] { new CardMove(cards[0].Key, fromLoc, toLoc) };
      }

      // 2以上はいまのところtableauのみなのであってるはず
      if (!fromLoc.IsTableau() || !toLoc.IsTableau())
      {
        throw new Exception("Critical Bug");
      }

      var fromTableauLoc = fromLoc.AsTableau();
      var toTableauLoc = toLoc.AsTableau();

      var moves = new CardMove[cards.Length];
      // NextCardLoc advances both locations for each card, so every card in a run gets its own
      // source and destination pair, starting with the bottom card of the run.
      for (int i = 0; i != cards.Length; i++)
      {
        moves[i] = new CardMove(cards[i].Key, fromTableauLoc, toTableauLoc);
        fromTableauLoc = fromTableauLoc.NextCardLoc();
        toTableauLoc = toTableauLoc.NextCardLoc();
      }

      return moves;
    }

    DrawResult Draw()
    {
      if (Stock.Empty())
        throw new ValidationError();

      // stockの枚数がDrawRuleにおいて少ない場合はその枚数だけ処理する
      var drawCount = Math.Min((int)DrawRule, Stock.Count);
      var moves = new CardMove[drawCount];

      for (int i = 0; i < drawCount; i++)
      {
        // The source location is read before Pop and the destination after Add, so each move
        // records the card's top slot in both piles.
        var fromCardLoc = Stock.TopCardLoc();
        var card = Stock.Pop();
        card.FaceUp();
        Waste.Add(card);
        var toCardLoc = Waste.TopCardLoc();
        moves[i] = new CardMove(card.Key, fromCardLoc, toCardLoc);
      }

      return new DrawResult(moves);
    }

    void UndoDraw(DrawResult result)
    {
      // Waste is popped once per recorded move. Because both piles are stacks, the cards return in
      // reverse draw order: stock A,B,C with C on top draws C,B,A, and undoing returns A,B,C,
      // which restores the original stock.
      for (int i = 0; i < result.Moves.Length; i++)
      {
        var card = Waste.Pop();
        card.FaceDown();
        Stock.Add(card);
      }
    }

    RecycleResult Recycle()
    {
      if (Stock.NotEmpty())
        throw new ValidationError();

      // The score is charged before the piles change, and UndoRecycle removes the same score
      // entry.
      ScoreCalculator.Recycle();

      var moves = new List<CardMove>();
      // Popping the waste until it is empty reverses it, so the card drawn first ends up on top of
      // the stock again.
      while (Waste.Count > 0)
      {
        CardLoc fromCardLoc = Waste.TopCardLoc();

        var card = Waste.Pop();
        card.FaceDown();
        Stock.Add(card);
        CardLoc toCardLoc = Stock.TopCardLoc();
        moves.Add(new CardMove(card.Key, fromCardLoc, toCardLoc));
      }
      Stat.RecycleCount++;

      return new RecycleResult(moves);
    }

    void UndoRecycle()
    {
      ScoreCalculator.Undo(ScoreCommand.Recycle);
      Stat.RecycleCount--;

      // Every stock card returns to the waste. This matches Recycle because a recycle needs an
      // empty stock, and any later draw is undone first since History is last-in-first-out.
      while (Stock.Count > 0)
      {
        var card = Stock.Pop();
        card.FaceUp();
        Waste.Add(card);
      }
    }

    public void DrawOrRecycle()
    {
      // With both stock and waste empty nothing happens and no history entry is added.
      if (Stock.NotEmpty())
        DoCommand(new DrawCommand());
      else if (Waste.NotEmpty())
        DoCommand(new RecycleCommand());
    }

    /// <summary>
    /// Moveを実行する
    /// </summary>
    /// <param name="command"></param>
    /// <returns></returns>
    MoveResult Move(MoveCommand command)
    {
      // The score is computed from the move's locations before the piles change. PopFrom takes the
      // named card and every card above it, so a tableau run moves as one block, bottom card
      // first.
      ScoreCalculator.Move(command.Move);

      var cards = GetPile(command.Move.From).PopFrom(command.Move.Key);
      GetPile(command.Move.To).PutOnTop(cards);

      return new MoveResult(command, GenCardMoves(cards, command.Move.From, command.Move.To));
    }

    /// <summary>
    /// Undo Moveを実行する
    /// </summary>
    /// <param name="result"></param>
    void UndoMove(MoveResult result)
    {
      ScoreCalculator.Undo(ScoreCommand.Move);

      var command = result.Command;
      // Popping from the destination at the same key takes back exactly the moved run, because
      // that key is the run's bottom card.
      var cards = GetPile(command.Move.To).PopFrom(command.Move.Key);
      GetPile(command.Move.From).PutOnTop(cards);
    }

    FaceUpResult FaceUp(FaceUpCommand command)
    {
      ScoreCalculator.FaceUp();

      // Face-ups only look in the tableau, the only place DoCommand generates them.
      var card = Tableau.FindCard(command.CardKey);
      card.FaceUp();
      return new FaceUpResult(command.CardKey);
    }

    void UndoFaceUp(FaceUpResult result)
    {
      ScoreCalculator.Undo(ScoreCommand.FaceUp);

      var card = Tableau.FindCard(result.CardKey);
      card.FaceDown();
    }

    /// <summary>
    /// コマンドを実行する
    /// </summary>
    /// <param name="command"></param>
    public void DoCommand(Command command)
    {
      CommandResult result;

      if (command.IsDraw())
      {
        result = Draw();
        // Listeners are notified after the state has changed; face-up commands raise no event.
        _eventListeners.Do(x => x.Draw(command.AsDraw()));
      }
      else if (command.IsRecycle())
      {
        result = Recycle();
        _eventListeners.Do(x => x.Recycle(command.AsRecycle()));
      }
      else if (command.IsMove())
      {
        result = Move(command.AsMove());
        _eventListeners.Do(x => x.Move(command.AsMove()));
      }
      else if (command.IsFaceUp())
      {
        result = FaceUp(command.AsFaceUp());
      }
      else
      {
        throw new ValidationError();
      }

      // Face-ups are excluded so that an automatic face-up does not count as a player move.
      if (!command.IsFaceUp())
        ScoreCalculator.AddMove();

      // The entry is added before the follow-up face-ups, so each face-up sits in history directly
      // after the move that exposed it. UndoCommand's chaining relies on that order.
      History.Add(command, result);

      CommandQueue.Enqueue(new QueueItem(result, isDo: true));

      if (result is MoveResult)
      {
        // Each reported card key becomes its own FaceUpCommand through DoCommand, so it gets its
        // own score, history and queue entries.
        if (Tableau.CanFaceUpCards() is var faceUpCardKeys)
        {
          foreach (var faceUpCardKey in faceUpCardKeys)
          {
            var faceUpCommand = new FaceUpCommand(faceUpCardKey);
            DoCommand(faceUpCommand);
          }
        }
      }
    }

    /// <summary>
    /// Undoを実行する
    /// </summary>
    public bool UndoCommand()
    {
      // Returns false with nothing to undo, which also ends a face-up undo chain at the start of
      // history.
      if (History.Empty())
        return false;

      var result = History.Pop();
      if (result.IsDraw())
      {
        UndoDraw(result.AsDraw());

      }
      else if (result.IsRecycle())
      {
        UndoRecycle();
      }
      else if (result.IsMove())
      {
        UndoMove(result.AsMove());
      }
      else if (result.IsFaceUp())
      {
        UndoFaceUp(result.AsFaceUp());
      }
      else
      {
        throw new System.Exception("Not support command.");
      }

      CommandQueue.Enqueue(new QueueItem(result, isDo: false));

      // Each level of the chain enqueues its own undo QueueItem. Only the non-face-up command that
      // ends the chain adds a move and notifies listeners.
      if (result is FaceUpResult)
      {
        // faceUpのundoの場合は直前のコマンドも続けてundoする
        UndoCommand();
      }
      else
      {
        // faceUp以外の場合は手数を加算してイベントを配送する
        ScoreCalculator.AddMove();

        _eventListeners.Do(x => x.Undo(result));
      }

      return true;
    }

    /// <summary>
    /// True when the card is on top of the waste, any foundation pile or any tableau pile; the
    /// target pile is not checked here.
    /// </summary>
    public bool CanMoveToFoundation(CardKey cardKey) => Waste.IsTop(cardKey) || Foundation.IsTop(cardKey) || Tableau.IsTop(cardKey);

    public bool IsMovable(CardKey cardKey) => Waste.IsTop(cardKey) || Foundation.IsTop(cardKey) || Tableau.IsMovable(cardKey);

    /// <summary>
    /// GetCardLoc supplies the source location and throws if the key is on no pile.
    /// </summary>
    public MoveCommand NewMoveCommand(CardKey fromKey, CardLoc toLoc) => new MoveCommand(new CardMove(fromKey, GetCardLoc(fromKey), toLoc));

    public MoveCommand GetMoveCommandForMoveTo(CardKey src, CardLoc toCardLoc)
    {
      // 移動元のAをFoundationに移動する
      if (src.Rank.IsA() && toCardLoc.IsFound() && Foundation[(FoundIdx)toCardLoc.AsFound()].Empty)
        return NewMoveCommand(src, toCardLoc);

      // KをTableauのからのpileに移動する
      if (src.Rank.IsK() && toCardLoc.IsTableau() && Tableau[(TableauIdx)toCardLoc.AsTableau()].Empty)
        return NewMoveCommand(src, toCardLoc);

      // Non-empty target piles and other rank or pile combinations give null; moves onto a card go
      // through the CardKey overload.
      return null;
    }

    public MoveCommand GetMoveCommandForMoveTo(CardKey src, CardKey target)
    {
      // 移動先のcardがFoundationのTopであってるかどうか
      if (CanMoveToFoundation(src) && Foundation.IsTop(target) && CardHelper.CanPutOnInFoundation(target, src))
        return NewMoveCommand(src, GetCardLoc(target).AsFound().NextCardLoc());

      if (Tableau.IsTop(target) && CardHelper.CanPutOnInTableau(target, src))
        return NewMoveCommand(src, GetCardLoc(target).AsTableau().NextCardLoc());

      return null;
    }

    /// <summary>
    /// Tableauでcardkeyのカードから上に重なっているカードのCardKeyを返す
    /// Tableauにない場合はcardKeyのみを返す
    /// </summary>
    /// <param name="cardKey"></param>
    /// <returns></returns>
    public CardKey[] GetCardKeysFrom(CardKey cardKey)
    {
      // 1: Tableauの置いた場所を探す
      for (int i = 0; i != Tableau.PileCount; i++)
      {
        var pile = Tableau[(TableauIdx)i];
        var keys = pile.TryGetCardKeysFrom(cardKey);
        if (keys != null)
          return keys;
      }
      // A card not found in any tableau pile is treated as moving alone.
      return new[] { cardKey };
    }


    /// <summary>
    /// CardKeyからCardLocを取得
    /// </summary>
    /// <param name="cardKey"></param>
    /// <returns></returns>
    public CardLoc GetCardLoc(CardKey cardKey)
    {
      // The search runs stock, waste, tableau, then foundation, and the first hit wins. A default
      // CardItem reports no value.
      var r = Stock.FindCard(cardKey);
      if (r.HasValue)
        return new StockCardLoc(r.PileIdx);

      r = Waste.FindCard(cardKey);
      if (r.HasValue)
        return new WasteCardLoc(r.PileIdx);

      for (int i = 0; i != Tableau.PileCount; i++)
      {
        var tableauIdx = (TableauIdx)i;
        var pile = Tableau[tableauIdx];
        r = pile.FindCard(cardKey);
        if (r.HasValue)
          return new TableauCardLoc(tableauIdx, r.PileIdx);
      }

      for (int i = 0; i != Foundation.PileCount; i++)
      {
        var foundIdx = (FoundIdx)i;
        var pile = Foundation[foundIdx];
        r = pile.FindCard(cardKey);
        if (r.HasValue)
          return new FoundCardLoc(foundIdx, r.PileIdx);
      }

      throw new Exception("Not Found CardKey : " + cardKey);
    }

    public bool IsOnStock(CardKey key) => Stock.Contains(key);

    public bool IsOnWaste(CardKey key) => Waste.Contains(key);

    public bool IsOnFound(CardKey key) => Foundation.Contains(key);

    public bool IsOnTableau(CardKey key) => Tableau.Contains(key);

    bool MoveToFoundationIfCan(CardKey cardKey)
    {
      // A null location means no foundation pile accepts the card; nothing is done and false is
      // returned.
      var loc = Foundation.FindTargetCardLoc(cardKey);
      if (loc != null)
      {
        DoCommand(NewMoveCommand(cardKey, loc));
        return true;
      }
      return false;
    }

    public bool IsAutoCompletable()
    {
      // Any face-down card yielded by EachBaseCards rules out auto-complete.
      foreach (var card in Tableau.EachBaseCards())
      {
        if (card.IsFaceDown())
          return false;
      }

      // Draw-one games qualify once the tableau check passes. Otherwise waste and stock together
      // must hold at most one card.
      if (DrawRule.Is1()) // -- Draw1 => True
        return true;

      if (Waste.Count + Stock.Count <= 1) // -- Draw2, 3 => wasteのカードの枚数がしれたら
        return true;

      return false;
    }

    /// <summary>
    /// Performs one step per call. It tries a tableau top to the foundation, then a draw if the
    /// waste is empty, then the waste top to the foundation, then a draw or recycle. It returns
    /// false only when no tableau top fits and both waste and stock are empty.
    /// </summary>
    public bool DoCommandToAutoComplete()
    {
      foreach (var card in Tableau.EachTopCards())
      {
        if (MoveToFoundationIfCan(card.Key))
          return true;
      }

      if (Waste.Empty() && Stock.Empty())
        return false;

      if (Waste.Empty())
      {
        DoCommand(new DrawCommand());
        return true;
      }

      if (MoveToFoundationIfCan(Waste.Top().Key))
        return true;

      DrawOrRecycle();
      return true;
    }

    public bool IsWin() => Foundation.CheckIsAllFull();

    public void AddEventListener(GameCoreEventListener listener) => _eventListeners.Add(listener);

    public void RemoveEventListener(GameCoreEventListener listener) => _eventListeners.Remove(listener);

    public void RemoveEventListenerFirst<T>()
    {
      // The return right after Remove stops the foreach before it would continue over the changed
      // list.
      foreach (var e in _eventListeners)
      {
        if (e is T)
        {
          _eventListeners.Remove(e);
          return;
        }
      }
    }

    /// <summary>
    /// wasteを先頭に、各tableauのpileの先頭、foundationの
    /// 一番上にあるcardをwalkする
    /// </summary>
    /// <returns></returns>
    public IEnumerable<Card> EachTopCards()
    {
      var wasteTop = Waste.Top();
      if (wasteTop != null)
        yield return wasteTop;

      foreach (var card in Tableau.EachTopCards())
        yield return card;

      foreach (var card in Foundation.EachTopCards())
        yield return card;
    }

  }
}
