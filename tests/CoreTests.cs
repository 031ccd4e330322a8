/*
 * These tests drive the solitaire core end to end. Each test first calls Fresh, then builds a
 * GameCore for a deal taken from DealDBs, either through deal selection or directly. The tests
 * then play it with commands, hints, taps and drops, checking scores, undo, auto-complete, refused
 * moves and a save reload. The last test runs card tweens on the Engine loop. Tests share static
 * state, such as the deal history and the persistent folder, and the assembly attribute makes them
 * run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Solitaire;
using UnityEngine;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// The new empty temp folder plus the cleared DealUserState give each test a clean start.
    /// Without this, a test would see saves and the deal choices of earlier tests; the deal-order
    /// test depends on starting from the tutorial.
    /// </summary>
    static void Fresh()
    {
        var dir = Path.Combine(Path.GetTempPath(), "core-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        DealUserState.Clear();
    }

    // As GameManager.Awake/Start: choose the deal, build the core, lay the deal out.
    static GameCore NewGame(DrawRule rule, out DealKey key)
    {
        key = DealSelecter.ChooseNewDealAndApply(rule);
        return Layout(rule, key);
    }

    /// <summary>
    /// This lays out a given deal directly and skips DealSelecter, so it does not take part in the
    /// deal order that NewGame walks.
    /// </summary>
    static GameCore Layout(DrawRule rule, DealKey key)
    {
        var core = new GameCore(rule);
        core.LayoutInitDeal(DealDBs.Find(key).Cards);
        return core;
    }

    /// <summary>
    /// This builds a key from the database's group and the first seed it enumerates, and throws if
    /// the database has no seeds.
    /// </summary>
    static DealKey FirstSeedKey(DealBinaryDB db)
    {
        foreach (var seed in db.EachSeed())
            return new DealKey(db.Group, seed);
        throw new Exception("no seed");
    }

    // Follows the first hint until stop says so or no hint is left.
    static Command PlayHints(GameCore core, Func<Command, bool> stop, int max = 3000)
    {
        // Each step asks the solver for its top command and shows it to stop before playing it.
        // The stopping command is returned unplayed, or null is returned when no hint is left. For
        // example, with stop c => c.IsRecycle(), play ends just before the stock is turned over.
        // The max bound makes a hint loop fail the test instead of hanging it.
        for (var i = 0; i != max; i++)
        {
            var cmd = GameHeuristicSolver.RecommendCommand(core, true);
            if (cmd == null || stop(cmd))
                return cmd;
            core.DoCommand(cmd);
        }
        throw new Exception("hint play did not end");
    }

    /// <summary>
    /// A Klondike deal has 24 cards in stock and 28 in the tableau, where pile i holds i + 1 cards
    /// and only its top card (j == i) is face-up. Collecting all 52 keys in a set catches a card
    /// that is missing or dealt twice.
    /// </summary>
    static void AssertLaidOut(GameCore core)
    {
        Assert.Equal(24, core.Stock.Count);
        Assert.True(core.Waste.Empty());
        var laidOut = new HashSet<CardKey>();
        for (var j = 0; j != core.Stock.Count; j++)
            laidOut.Add(core.Stock[(PileIdx)j].Key);
        for (var i = 0; i != 7; i++)
        {
            var pile = core.Tableau[(TableauIdx)i];
            Assert.Equal(i + 1, pile.Count);
            for (var j = 0; j != pile.Count; j++)
            {
                Assert.Equal(j == i, pile[(PileIdx)j].IsFaceUp());
                laidOut.Add(pile[(PileIdx)j].Key);
            }
        }
        Assert.Equal(52, laidOut.Count);
    }

    /// <summary>
    /// The whole queue is drained and only the last result's type is checked, so earlier results,
    /// such as a face-up, are dropped and the queue ends empty.
    /// </summary>
    static T DequeueLast<T>(GameCore core) where T : CommandResult
    {
        CommandResult last = null;
        while (core.CommandQueue.Count > 0)
            last = core.CommandQueue.Dequeue().Result;
        return Assert.IsType<T>(last);
    }

    [Fact]
    public void NewDeal_TutorialThenInitialRowsThenSeedFiles()
    {
        // On a fresh state, the expected order is the tutorial deal, then every initial row in
        // index order, then a seed from the rule's seed file. The three-card rule follows its own
        // order even after the one-card deals.
        Fresh();
        var core = NewGame(DrawRule.One, out var key);
        Assert.Equal(DealDBs.Tutorial.Key, key);
        AssertLaidOut(core);

        Assert.True(DealDBs.OneCardInitial.Count > 0);
        for (var i = 0; i != DealDBs.OneCardInitial.Count; i++)
        {
            AssertLaidOut(NewGame(DrawRule.One, out key));
            Assert.Equal(DealDBs.OneCardInitial.KeyForIdx(i), key);
        }
        AssertLaidOut(NewGame(DrawRule.One, out key));
        Assert.Equal(DealDBs.OneCard.Group, key.Group);
        Assert.Contains(key.Seed, DealDBs.OneCard.EachSeed());

        Assert.True(DealDBs.ThreeCardInitial.Count > 0);
        for (var i = 0; i != DealDBs.ThreeCardInitial.Count; i++)
        {
            AssertLaidOut(NewGame(DrawRule.Three, out key));
            Assert.Equal(DealDBs.ThreeCardInitial.KeyForIdx(i), key);
        }
        AssertLaidOut(NewGame(DrawRule.Three, out key));
        Assert.Equal(DealDBs.ThreeCard.Group, key.Group);
        Assert.Contains(key.Seed, DealDBs.ThreeCard.EachSeed());
    }

    [Fact]
    public void DrawAndRecycle_ScoreByDrawRule()
    {
        Fresh();
        // In draw-one, a draw moves exactly one card and shows it face-up. After the undo, hint
        // play empties the stock until a recycle is the next hint.
        var one = Layout(DrawRule.One, FirstSeedKey(DealDBs.OneCard));
        one.DrawOrRecycle();
        var drawn = DequeueLast<DrawResult>(one);
        Assert.Single(drawn.Moves);
        Assert.True(one.Waste.Top().IsFaceUp());
        Assert.True(one.UndoCommand());

        Assert.True(PlayHints(one, c => c.IsRecycle()).IsRecycle());
        var score = one.Score;
        // Each recycle in draw-one costs 100, so the hints must have scored at least that much
        // before the recycle is played.
        Assert.True(score >= 100);
        var wasteBottom = one.Waste[PileIdx.First];
        var wasteCount = one.Waste.Count;
        one.DrawOrRecycle();
        DequeueLast<RecycleResult>(one);
        Assert.Equal(score - 100, one.Score);
        Assert.True(one.Waste.Empty());
        Assert.Equal(wasteCount, one.Stock.Count);
        // Recycling turns the waste over: the bottom waste card becomes the top of the stock,
        // face-down, and the stock gets every waste card back.
        Assert.Same(wasteBottom, one.Stock.Top());
        Assert.True(wasteBottom.IsFaceDown());

        var three = Layout(DrawRule.Three, FirstSeedKey(DealDBs.ThreeCard));
        Assert.True(PlayHints(three, c => c.IsRecycle()).IsRecycle());
        score = three.Score;
        Assert.True(score >= 20);
        three.DrawOrRecycle();                              // 1st recycle: free
        Assert.Equal(score, three.Score);
        // Each draw-three draw takes min(3, stock count) cards; for example, 7 cards left give
        // draws of 3, 3 and then 1.
        while (three.Stock.NotEmpty())
        {
            var before = three.Stock.Count;
            three.DrawOrRecycle();
            Assert.Equal(Math.Min(3, before), DequeueLast<DrawResult>(three).Moves.Length);
        }
        three.DrawOrRecycle();                              // 2nd recycle: free
        // Undoing the recycle puts the cards back into the waste, leaving the stock empty. The
        // recycle count does not keep the undone one, so the next recycle is still the free
        // second.
        Assert.True(three.UndoCommand());
        Assert.True(three.Stock.Empty());
        three.DrawOrRecycle();                              // still the 2nd after its undo
        Assert.Equal(score, three.Score);
        while (three.Stock.NotEmpty())
            three.DrawOrRecycle();
        three.DrawOrRecycle();                              // 3rd recycle: -20
        Assert.Equal(score - 20, three.Score);
    }

    [Fact]
    public void MoveByTapAndByDrop_FaceUpFollows()
    {
        Fresh();
        // The tutorial deal has a fixed layout: 4♣ can go onto 5♥, and doing so uncovers the
        // face-down card at pile 2, index 1.
        var core = NewGame(DrawRule.One, out _);            // the tutorial deal
        var c4 = new CardKey(CardRank._4, CardSuit.C);
        var h5 = new CardKey(CardRank._5, CardSuit.H);
        var under = core.Tableau[(TableauIdx)2][(PileIdx)1];
        Assert.True(under.IsFaceDown());

        core.DoCommand(GameTapMove.RecommendMove(core, c4));
        // The tap move puts 4♣ in the slot just above 5♥. With its face-up, the move leaves a
        // score of 5 and one move counted.
        Assert.Equal(core.GetCardLoc(h5).AsTableau().NextCardLoc(), core.GetCardLoc(c4));
        Assert.True(under.IsFaceUp());
        Assert.Equal(5, core.Score);
        Assert.Equal(1, core.MoveCount);
        // The queue holds the move's result first and then the face-up of the uncovered card.
        Assert.IsType<MoveResult>(core.CommandQueue.Dequeue().Result);
        Assert.Equal(under.Key, core.CommandQueue.Dequeue().Result.AsFaceUp().CardKey);

        var s10 = new CardKey(CardRank._10, CardSuit.S);
        var hj = new CardKey(CardRank.J, CardSuit.H);
        under = core.Tableau[(TableauIdx)5][(PileIdx)4];
        Assert.True(core.IsMovable(s10));
        // A drop onto J♥ builds the same kind of command as a tap. 10♠ ends on top of pile 0,
        // uncovering pile 5, index 4, and the score reaches 10.
        var drop = core.GetMoveCommandForMoveTo(s10, hj);
        core.DoCommand(drop);
        Assert.True(core.Tableau[(TableauIdx)0].IsTop(s10));
        Assert.True(under.IsFaceUp());
        Assert.Equal(10, core.Score);
        Assert.Equal(2, core.MoveCount);
    }

    [Fact]
    public void Undo_RevertsMoveWithItsFaceUp_AndDraw()
    {
        Fresh();
        var core = NewGame(DrawRule.One, out _);
        var c4 = new CardKey(CardRank._4, CardSuit.C);
        var from = core.GetCardLoc(c4);
        var under = core.Tableau[(TableauIdx)2][(PileIdx)1];
        core.DoCommand(GameTapMove.RecommendMove(core, c4));
        core.DrawOrRecycle();
        var drawn = core.Waste.Top();

        // Undo runs newest first. The draw goes back, returning the same card face-down to the
        // stock top.
        Assert.True(core.UndoCommand());
        Assert.True(core.Waste.Empty());
        Assert.Same(drawn, core.Stock.Top());
        Assert.True(drawn.IsFaceDown());

        // The move's undo also turns the uncovered card face-down again and brings the score back
        // to 0. MoveCount reaches 4 because two commands and two undos all count. With the history
        // empty, a further undo is refused.
        Assert.True(core.UndoCommand());
        Assert.Equal(from, core.GetCardLoc(c4));
        Assert.True(under.IsFaceDown());
        Assert.Equal(0, core.Score);
        Assert.Equal(4, core.MoveCount);
        Assert.True(core.History.Empty());
        Assert.False(core.UndoCommand());
    }

    [Fact]
    public void Hint_CyclesThroughCommands_AndNoneWhenStuck()
    {
        Fresh();
        var core = NewGame(DrawRule.One, out _);
        var cache = new GameHintCache();
        // The cache fills on its first call and starts at index 0. Each later call moves to the
        // next cached command and wraps back to the very same first object after Count calls.
        var first = cache.TryNext(core);
        Assert.NotNull(first);
        Assert.Equal(0, cache.LastHintIdx);
        Assert.True(cache.Count > 1);
        for (var i = 1; i != cache.Count; i++)
            Assert.NotSame(first, cache.TryNext(core));
        Assert.Same(first, cache.TryNext(core));
        core.DoCommand(first);

        // A seed on which hint play runs out of hints without a win, after recycling the stock at
        // least once.
        var stuck = Layout(DrawRule.One, new DealKey(DealDBs.OneCard.Group, (DealSeed)2));
        Assert.Null(PlayHints(stuck, c => false));
        Assert.False(stuck.IsWin());
        Assert.True(stuck.Stat.RecycleCount > 0);
        // Clearing keeps TryNext from handing back the hints cached for the first core, so the
        // stuck core gets a fresh lookup, which finds nothing.
        cache.ClearCache();
        Assert.Null(cache.TryNext(stuck));
    }

    [Fact]
    public void AutoComplete_WinsTheCustomDealsAndADealOfEachDealFile()
    {
        Fresh();
        // The tutorial, the first seed of each seed file and every initial row of both rules must
        // be winnable by hints plus auto-complete.
        var deals = new List<(DrawRule, DealKey)>
        {
            (DrawRule.One, DealDBs.Tutorial.Key),
            (DrawRule.One, FirstSeedKey(DealDBs.OneCard)),
            (DrawRule.Three, FirstSeedKey(DealDBs.ThreeCard)),
        };
        for (var i = 0; i != DealDBs.OneCardInitial.Count; i++)
            deals.Add((DrawRule.One, DealDBs.OneCardInitial.KeyForIdx(i)));
        for (var i = 0; i != DealDBs.ThreeCardInitial.Count; i++)
            deals.Add((DrawRule.Three, DealDBs.ThreeCardInitial.KeyForIdx(i)));

        foreach (var (rule, key) in deals)
        {
            var core = Layout(rule, key);
            // A non-null result means hint play reached an auto-completable position instead of
            // running out of hints.
            Assert.NotNull(PlayHints(core, c => core.IsAutoCompletable()));
            var steps = 0;
            // Each call plays one auto-complete step and returns false once nothing is left. At
            // least one step must be needed before the win.
            while (core.DoCommandToAutoComplete())
                steps++;
            Assert.True(core.IsWin(), key.ToString());
            Assert.True(steps > 0);
        }
    }

    [Fact]
    public void SavedGame_ResumesAfterReload()
    {
        Fresh();
        var key = FirstSeedKey(DealDBs.ThreeCard);
        Assert.Equal((DealGroup)1610761175, key.Group);     // Djb2 of "ThreeCard": the same in every process
        var core = Layout(DrawRule.Three, key);
        var steps = 0;
        // ++steps runs before the compare, so stop fires on the 41st hint and 40 commands are
        // played. The undo then leaves 39 in the history.
        PlayHints(core, c => ++steps > 40);
        core.UndoCommand();

        // As GameManager.Save and TrySaveAsFile.
        GameSaveAsFile.Save(new GameSavedData
        {
            DrawNum = core.DrawRule,
            Deal = key,
            Commands = core.History.DumpCommands(),
            Score = core.ScoreCalculator.Save(),
            DidStartedPlay = true,
        });
        // Save writes the default file. TryLoad with true removes it, so a loaded save cannot be
        // resumed twice.
        Assert.True(GameSaveAsFile.Exists(null));

        var saved = GameSaveAsFile.TryLoad("save.dat", true);
        Assert.False(GameSaveAsFile.Exists(null));
        // Resuming lays the saved deal out again and loads the dumped commands and score onto it.
        // Every card's place and face, the score, the move count and the recycle count must match,
        // with nothing queued.
        var resumed = Layout(saved.DrawNum, saved.Deal);
        resumed.Load(saved);

        foreach (var card in core.Cards)
        {
            Assert.Equal(core.GetCardLoc(card), resumed.GetCardLoc(card));
            // Cards are looked up by their key's index, so the comparison does not depend on the
            // original core's card objects.
            Assert.Equal(card.IsFaceUp(), resumed.Cards[card.Key.Index].IsFaceUp());
        }
        Assert.Equal(core.Score, resumed.Score);
        Assert.Equal(core.MoveCount, resumed.MoveCount);
        Assert.Equal(core.Stat.RecycleCount, resumed.Stat.RecycleCount);
        Assert.Empty(resumed.CommandQueue);
    }

    [Fact]
    public void IllegalMoves_AreRefused()
    {
        Fresh();
        var core = NewGame(DrawRule.One, out _);
        // The first card of pile 6 is the bottom of seven and still face-down, so it can be
        // neither moved nor tapped.
        var faceDown = core.Tableau[(TableauIdx)6][PileIdx.First].Key;
        Assert.False(core.IsMovable(faceDown));
        Assert.Null(GameTapMove.RecommendMove(core, faceDown));

        var c4 = new CardKey(CardRank._4, CardSuit.C);
        var hj = new CardKey(CardRank.J, CardSuit.H);
        var s9 = new CardKey(CardRank._9, CardSuit.S);
        var s10 = new CardKey(CardRank._10, CardSuit.S);
        Assert.Null(core.GetMoveCommandForMoveTo(c4, hj));          // rank gap
        Assert.Null(core.GetMoveCommandForMoveTo(s9, s10));         // same colour
        Assert.Null(core.GetMoveCommandForMoveTo(c4, new FoundCardLoc((FoundIdx)0, PileIdx.First)));  // not an A
        Assert.Null(core.GetMoveCommandForMoveTo(c4, new TableauCardLoc((TableauIdx)0, PileIdx.First))); // not a K, not empty

        // A recycle with a full stock, or a draw from an empty stock, throws ValidationError.
        Assert.Throws<ValidationError>(() => core.DoCommand(new RecycleCommand()));
        while (core.Stock.NotEmpty())
            core.DoCommand(new DrawCommand());
        Assert.Throws<ValidationError>(() => core.DoCommand(new DrawCommand()));
        // 24 equals one draw per stock card, so the refused commands did not enter the history.
        Assert.Equal(24, core.History.Count);

        var played = Layout(DrawRule.One, DealDBs.Tutorial.Key);
        var ha = new CardKey(CardRank.A, CardSuit.H);
        var s2 = new CardKey(CardRank._2, CardSuit.S);
        // Hint play on the tutorial deal runs until A♥ reaches a foundation. 2♠ is then free, but
        // its suit rules out that foundation.
        PlayHints(played, c => played.IsOnFound(ha));
        Assert.True(played.IsMovable(s2));
        Assert.Null(played.GetMoveCommandForMoveTo(s2, ha));       // other suit on a foundation
    }

    // A card as its prefab holds it: the sprites it fades and its tweens (the prefab is not here).
    static CardGO NewCardGO()
    {
        var card = new GameObject("card").AddComponent<CardGO>();
        // Each named public SpriteRenderer field gets its own new object, and reflection sets the
        // two private tween fields.
        foreach (var name in new[] { "Front", "Back", "RankRenderer", "SuitRenderer", "SmallSuitRenderer", "TopShadow", "LeftShadow" })
            typeof(CardGO).GetField(name).SetValue(card, new GameObject(name).AddComponent<SpriteRenderer>());
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        typeof(CardGO).GetField("_moveTween", flags).SetValue(card, card.gameObject.AddComponent<MoveTween>());
        typeof(CardGO).GetField("_shakeTween", flags).SetValue(card, card.gameObject.AddComponent<ShakeTween>());
        // Both tweens start disabled, as on an idle card, so neither updates before a test starts
        // one.
        card.MoveTween.enabled = card.ShakeTween.enabled = false;
        return card;
    }

    [Fact]
    public void CardTweens_FadeOutCallsBackWhenFaded_MoveToWhereTheCardIsStopsAndCallsBack()
    {
        // Engine.Reset gives the test its own frame loop and clock, and RunFor advances simulated
        // time.
        Engine.Reset();
        var card = NewCardGO();
        var faded = false;
        // The fade does not call back at once; after 0.6 s, past the 0.5 s fade, the callback has
        // run and the front sprite's alpha is 0.
        card.FadeOut(0.5f, () => faded = true);
        Assert.False(faded);
        Engine.RunFor(0.6f);
        Assert.True(faded);
        Assert.Equal(0f, card.Front.color.a);

        // One step leaves the card partway toward (5, 0, 0) and still moving.
        MoveTween.Play(card, new Vector3(5, 0, 0));
        Engine.Step();
        var at = card.transform.position;
        var called = false;
        // A move to where the card already is ends at once and calls back synchronously. It also
        // stops the earlier tween, so 0.3 s more leaves the position unchanged.
        MoveTween.Play(card, at, 0.2f, true, () => called = true);
        Assert.True(called);
        Assert.False(card.IsMoving);
        Engine.RunFor(0.3f);
        Assert.Equal(at, card.transform.position);
    }
}
