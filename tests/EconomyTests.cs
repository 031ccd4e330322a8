/*
 * Drives the economy from a fresh user through the same static calls the game makes: coins for a
 * win, coin and cash gasha, buy-now decks and items, equipping decks, achievements, statistics,
 * gallery puzzles and ceremonies. Each test first calls Fresh, which points the persistent data
 * path at a new temporary folder, reloads default user state and the initial gasha sequence, and
 * sets the test store to decline payments. Cash purchases switch the store to paying inside try
 * blocks whose finally switches it back, so a failed assertion cannot leave later tests with a
 * paying store. All state lives in static classes, so every test depends on Fresh to reset it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Solitaire;
using UnityEngine.Purchasing;
using Xunit;

public class EconomyTests
{
    // A new user: own save defaults, own PlayerPrefs, unpaid store, store initialised as App does.
    static void Fresh()
    {
        // The GUID-named folder gives each call its own files, apart from any earlier test's.
        var dir = Path.Combine(Path.GetTempPath(), "econ-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        TestStore.SetPays(false);
        UserStateManager.LoadDefault();
        DeckGashaInitial.Load();
        CeremonyReserved.Clear();
        // The equipped deck is kept in prefs rather than in the user save loaded above, so it is
        // reset here to undo what an earlier test equipped.
        UserEquip.SetDeck(DeckId.Default);
        IAP.Inst.RequestInitialize();
    }

    static void OwnAllGashable()
    {
        foreach (var deck in DeckDB.Each())
        {
            // Space is left out, and the coin and cash gasha still report everything collected
            // without it; ObtainDeckIfNotHas skips Default, which a fresh user already owns.
            if (deck.Id == DeckId.Space) continue;
            MyDeckHelper.ObtainDeckIfNotHas(deck.Id);
            foreach (var item in deck.EachCollectableItem())
                MyDeckHelper.ObtainItem(item);
        }
    }

    [Fact]
    public void WinEarnsBaseTimesDailyMultiplierPlusThreeCardBonus()
    {
        Fresh();
        var before = (int)Wallet.Money;

        // As GameManager.ApplyResult: first win of the day, draw three.
        Wallet.GiveForWin(Economy.EarnBase, DailyBonus.Request(), Economy.ThreeCardBonus, out var byDaily, out var diff);
        // diff is the whole payout: base 10 times the first-of-day multiplier 3, plus 5 for the
        // three-card draw, = 35; byDaily is only the part the multiplier added, 10 × (3 − 1) = 20.
        Assert.Equal(10 * 3 + 5, (int)diff);
        Assert.Equal(10 * 2, (int)byDaily);
        Assert.Equal(before + 35, (int)Wallet.Money);
        // The earned-money stat ends equal to the wallet, so it counts the starting coins as well
        // as the 35.
        Assert.Equal(before + 35, StatDB.Total.GetOrDefault(StatId.MoneyEarnTotal));
    }

    [Fact]
    public void CoinGashaGivesInitialSequenceThenNewItemsThenRepeats()
    {
        Fresh();
        Wallet.GiveForDebug((Money)10000);
        var coins = (int)Wallet.Money;

        // The first two coin draws follow the initial sequence loaded by DeckGashaInitial: the
        // Penguin deck, then its high effect item, at 100 coins each, 200 in all.
        Assert.True(DeckGasha.BuyGashaWithCoin(out var r));
        Assert.True(r.IsDeck && r.IsNew && r.DeckId == DeckId.Penguin);
        Assert.True(MyDeck.HasDeck(DeckId.Penguin));
        Assert.True(DeckGasha.BuyGashaWithCoin(out r));
        Assert.Equal("penguin_effect_high", r.Item.Id);
        Assert.Equal(coins - 200, (int)Wallet.Money);

        for (var i = 0; i != 5; i++)
        {
            // Forcing the new-item probability to 1 makes the draw new; after a new result the
            // probability goes back to the base value, as the last assert in the loop checks.
            DeckGasha.NewItemProb.ForceSet(1f);
            Assert.True(DeckGasha.BuyGashaWithCoin(out r));
            Assert.True(r.IsNew);
            Assert.True(r.IsDeck ? MyDeck.HasDeck(r.DeckId) : MyDeck.HasItem(r.Item));
            Assert.Equal(Economy.DeckGashaNewProbBase, DeckGasha.NewItemProb.Value);
        }

        // The loop allows new results even at probability 0, so it draws until a duplicate;
        // ++tries runs only when r.IsNew, so draws in all are 2 + 5 + tries + the final duplicate
        // = 8 + tries, each costing 100.
        var tries = 0;
        do
        {
            DeckGasha.NewItemProb.ForceSet(0f);
            Assert.True(DeckGasha.BuyGashaWithCoin(out r));
        } while (r.IsNew && ++tries < 100);
        Assert.False(r.IsNew);
        Assert.Equal(1, StatDB.Total.GetOrDefault(StatId.GashaAlreadyOwned));
        // After one duplicate the probability rises from the forced 0 by one increment; it is a
        // float, so it is compared to three decimal places.
        Assert.Equal(Economy.DeckGashaNewProbInc, DeckGasha.NewItemProb.Value, 3);
        Assert.Equal(8 + tries, StatDB.Total.GetOrDefault(StatId.Gasha));
        Assert.Equal(coins - 100 * (8 + tries), (int)Wallet.Money);
    }

    [Fact]
    public void CashGashaIsRefusedByTheUnpaidStoreAndGrantedOncePaid()
    {
        Fresh();
        DeckGasha.Result[] given = null;
        PurchaseFailureReason? failed = null;

        // With the unpaid store the request still returns true; the refusal arrives through the
        // failure callback as PaymentDeclined, nothing is granted, only the starting deck is owned
        // and no cash purchase is counted.
        Assert.True(DeckGasha.RequestBuyGashaWithCash(rs => given = rs, reason => failed = reason));
        Assert.Equal(PurchaseFailureReason.PaymentDeclined, failed);
        Assert.Null(given);
        Assert.Equal(1, MyDeck.OwnCount);
        Assert.Equal(0, StatDB.Total.GetOrDefault(StatId.StoreBuyAnyWithCash));

        try
        {
            TestStore.SetPays(true);
            failed = null;
            Assert.True(DeckGasha.RequestBuyGashaWithCash(rs => given = rs, reason => failed = reason));
        }
        finally
        {
            TestStore.SetPays(false);
        }
        Assert.Null(failed);
        // One paid gasha grants ten results, all distinct and all new, counted as ten gasha draws
        // but a single cash purchase.
        Assert.Equal(10, given.Length);
        Assert.Equal(10, new HashSet<DeckGasha.Result>(given).Count);
        Assert.All(given, g => Assert.True(g.IsNew));
        Assert.Equal(10, StatDB.Total.GetOrDefault(StatId.Gasha));
        Assert.Equal(1, StatDB.Total.GetOrDefault(StatId.StoreBuyAnyWithCash));
        // After that one cash purchase no item of the StoreBuyAnyWithCash group is still in
        // progress.
        Assert.Null(AchievementUserState.FindOnProgressForGroup("StoreBuyAnyWithCash"));
    }

    [Fact]
    public void BuyNowGivesTheDeckThenItsItem()
    {
        Fresh();
        var item = DeckDB.Find(new DeckItemKey(DeckId.Ocean, "ocean_object_starfish"));
        // While Ocean is not owned its starfish item cannot be bought, and Space is not offered
        // for buy-now at all.
        Assert.False(DeckBuyNow.CanBuyItem(item));
        Assert.False(DeckBuyNow.CanBuyDeck(DeckId.Space));

        var oks = 0;
        try
        {
            TestStore.SetPays(true);
            // Each successful buy calls the success callback once, so oks reaches 2; no failure
            // callback is given.
            Assert.True(DeckBuyNow.BuyDeck(DeckId.Ocean, () => oks++, null));
            Assert.True(MyDeck.HasDeck(DeckId.Ocean));
            Assert.False(DeckBuyNow.CanBuyDeck(DeckId.Ocean));
            Assert.True(DeckBuyNow.BuyItem(item, () => oks++, null));
        }
        finally
        {
            TestStore.SetPays(false);
        }
        Assert.Equal(2, oks);
        Assert.True(MyDeck.HasItem(item));
        // Once owned, neither the deck nor the item can be bought again, and each buy counted as
        // one cash purchase.
        Assert.False(DeckBuyNow.CanBuyItem(item));
        Assert.Equal(2, StatDB.Total.GetOrDefault(StatId.StoreBuyAnyWithCash));
    }

    [Fact]
    public void EquippingADeckChangesTheThemeAndResamplesTheCeremony()
    {
        Fresh();
        // As App.Init does.
        CeremonyNext.Setup();
        // Space is obtained before it is equipped; equipping replaces the equipped theme with
        // Space's, checked through entry 1 against Default's.
        MyDeckHelper.ObtainDeck(DeckId.Space);
        UserEquip.SetDeck(DeckId.Space);
        Assert.True(UserEquip.IsNow(DeckId.Space));
        Assert.Equal(DeckThemeDB.Get(DeckId.Space).Get(1), DeckThemeDB.Equipped.Get(1));
        Assert.NotEqual(DeckThemeDB.GetDefault().Get(1), DeckThemeDB.Equipped.Get(1));

        // Space is sampled first; after Ocean and its starfish are owned and Ocean is equipped,
        // the new sample is the object ceremony of that just-obtained item.
        CeremonyNext.SampleAndPreloadIfNeed(DeckId.Space);
        MyDeckHelper.ObtainDeck(DeckId.Ocean);
        var starfish = DeckDB.Find(new DeckItemKey(DeckId.Ocean, "ocean_object_starfish"));
        MyDeckHelper.ObtainItem(starfish);
        UserEquip.SetDeck(DeckId.Ocean);
        CeremonyNext.SampleAndPreloadIfNeed(DeckId.Ocean);
        Assert.Equal(CeremonyKey.Obj(DeckId.Ocean, starfish.Id), CeremonyNext.GetKey(DeckId.Ocean));
        // Only Penguin's mod has balance data.
        Assert.NotNull(R.DeckLoad.InGame(DeckId.Penguin).LoadBalance<GameModPenguinBalance>());
        Assert.Null(R.DeckLoad.InGame(DeckId.Ocean).LoadBalance<GameModPenguinBalance>());

        // A deck no longer owned is corrected back to Default.
        UserStateManager.LoadDefault();
        // LoadDefault drops Ocean from the owned decks while it stays equipped in prefs; Correct
        // finds the unowned deck and falls back to Default.
        UserEquip.Correct();
        Assert.True(UserEquip.IsNow(DeckId.Default));
    }

    [Fact]
    public void AchievementCompletesFromAStatChangeAndItsRewardIsClaimed()
    {
        Fresh();
        // The Win group's first item, index 1, completes after a single win.
        var first = new AchievementKey("Win", (AchievementIdx)1);
        var completed = new List<AchievementKey>();
        Action<AchievementItem> onComplete = i => completed.Add(i.Key);
        // OnCompleteItem is a static event, so the handler is removed in finally or it would keep
        // adding to this list in later tests.
        AchievementEvents.OnCompleteItem += onComplete;
        try
        {
            // IncBaseAndRule raises both the total and the one-card count of wins.
            StatDB.IncBaseAndRule(DrawRule.One, StatId.InGameWin);
        }
        finally
        {
            AchievementEvents.OnCompleteItem -= onComplete;
        }
        Assert.Equal(new[] { first }, completed);
        // Completion moves the group on to index 2, and the completed but unclaimed item is
        // counted once.
        Assert.Equal((AchievementIdx)2, AchievementUserState.FindOnProgressForGroup("Win").Key.Idx);
        Assert.Equal(1, AchievementHelper.CalCompleteCount());

        var coins = (int)Wallet.Money;
        // Claiming pays the 10-coin reward and takes the item out of the unclaimed count.
        Assert.True(AchievementUserState.AcceptReward(first));
        Assert.Equal(coins + 10, (int)Wallet.Money);
        Assert.True(AchievementUserState.IsRewarded(first));
        Assert.Equal(0, AchievementHelper.CalCompleteCount());

        // Claimed twice: refused, no coins.
        Assert.False(AchievementUserState.AcceptReward(first));
        Assert.Equal(coins + 10, (int)Wallet.Money);
    }

    [Fact]
    public void StatisticsAfterWinsAndLosses()
    {
        Fresh();
        // As GameManager: a play counts at start, a win adds to the streak and the records, a loss ends the streak.
        void Play() => StatDB.IncBaseAndRule(DrawRule.Three, StatId.InGamePlay);
        // Win follows the game's order: play counted first, then win and streak, then records;
        // FillIfGreater copies the current streak into the best streak only when it is larger.
        void Win(int time, int score, int moves)
        {
            Play();
            StatDB.IncBaseAndRule(DrawRule.Three, StatId.InGameWin);
            StatDB.IncBaseAndRule(DrawRule.Three, StatId.InGameWinStreaks);
            var db = StatDB.Rule(DrawRule.Three);
            db.FillIfGreater(StatId.InGameBestWinStreaks, StatId.InGameWinStreaks);
            db.Add(StatId.InGamePlayTimeWin, time);
            db.SetIfGreater(StatId.InGameBestScore, score);
            db.SetIfLess(StatId.InGameBestTime, time);
            db.SetIfLess(StatId.InGameLeastMoves, moves);
        }
        void Lose()
        {
            Play();
            // A loss resets the streak to 0 in both the total and the three-card stats.
            StatDB.ResetBaseAndRule(DrawRule.Three, StatId.InGameWinStreaks);
        }

        // Trace: streaks 1, 2, 0, 1 give best streak 2; best score max(500, 700, 400) = 700; best
        // time min(100, 200, 60) = 60; least moves min(120, 90, 150) = 90; win time 360 over 3
        // wins gives average 120.
        Win(100, 500, 120);
        Win(200, 700, 90);
        Lose();
        Win(60, 400, 150);

        var three = StatDB.ThreeCard;
        Assert.Equal(4, three.GetOrDefault(StatId.InGamePlay));
        Assert.Equal(3, three.GetOrDefault(StatId.InGameWin));
        Assert.Equal(1, three.GetOrDefault(StatId.InGameWinStreaks));
        Assert.Equal(2, three.GetOrDefault(StatId.InGameBestWinStreaks));
        Assert.Equal(700, three.GetOrDefault(StatId.InGameBestScore));
        Assert.Equal(60, three.GetOrDefault(StatId.InGameBestTime));
        Assert.Equal(90, three.GetOrDefault(StatId.InGameLeastMoves));
        Assert.Equal(120, three.GetOrDefault(StatId.InGameAverageTime));
        Assert.Equal(3, StatDB.Total.GetOrDefault(StatId.InGameWin));
        // No one-card game was played, so the one-card average is absent rather than 0.
        Assert.False(StatDB.OneCard.Get(StatId.InGameAverageTime, out _));
    }

    [Fact]
    public void GalleryFrameCompletedWithCoinsOrCashCompletesTheAchievement()
    {
        Fresh();
        // Penguin's frame 0 can be bought from the start; HashSet.Add returning true proves each
        // puzzle bought is a piece not yet owned.
        var key = new GalleryFrameKey(DeckId.Penguin, 0);
        Wallet.GiveForDebug((Money)1000);
        var coins = (int)Wallet.Money;

        var pieces = new HashSet<int>();
        while (!MyGallery.IsCompleted(key))
            Assert.True(pieces.Add(GalleryShop.TryBuyPuzzle(key).Value));

        // Nine pieces at 30 coins each cost 270.
        Assert.Equal(9, pieces.Count);
        Assert.Equal(coins - 9 * 30, (int)Wallet.Money);
        Assert.Equal(9, StatDB.Total.GetOrDefault(StatId.OwningPuzzles));
        // Completing frame 0 opens frame 1 and marks it new, and a further buy for the completed
        // frame returns null.
        Assert.Equal(GalleryFrameStatus.OnProgress, MyGallery.GetStatus(new GalleryFrameKey(DeckId.Penguin, 1)));
        Assert.True(MyNewMarkers.GalleryFrame.IsMarked(new GalleryFrameKey(DeckId.Penguin, 1)));
        Assert.Null(GalleryShop.TryBuyPuzzle(key));
        Assert.Null(AchievementUserState.FindOnProgressForGroup("MemoryPieces"));

        // A locked frame cannot be bought.
        Assert.Null(GalleryShop.TryBuyPuzzle(new GalleryFrameKey(DeckId.Penguin, 2)));

        // Completed with cash, as GalleryShop.TryBuyCompleteFrameWithUI grants it once paid.
        Fresh();
        int[] given = null;
        try
        {
            TestStore.SetPays(true);
            // IsOk only says the request was accepted; the grant happens in OnSuccess, so given
            // stays null if the store refuses.
            Assert.True(IAP.Inst.RequestPurchase("frame.complete", key.Serialize(), new IAPEventHandler
            {
                OnSuccess = () => given = IAPGive.GiveGalleryFrame(key),
            }).IsOk());
        }
        finally
        {
            TestStore.SetPays(false);
        }
        Assert.Equal(9, given.Length);
        Assert.True(MyGallery.IsCompleted(key));
        Assert.Null(AchievementUserState.FindOnProgressForGroup("MemoryPieces"));

        // The completed frame's pieces are shuffled for its animation: every order as likely.
        var orders = new Dictionary<string, int>();
        // 60,000 shuffles of three elements: each of the 6 orders is expected 10,000 times with a
        // standard deviation near 91, so a fair shuffle almost never leaves 9,500–10,500, while
        // one favouring an order by more than about 5% does.
        for (int i = 0; i < 60000; i++)
        {
            var three = new[] { 0, 1, 2 };
            three.Shuffle();
            var order = string.Join("", three);
            orders[order] = orders.GetValueOrDefault(order) + 1;
        }
        Assert.Equal(6, orders.Count);
        Assert.All(orders.Values, n => Assert.InRange(n, 9500, 10500));
    }

    [Fact]
    public void CeremonyAfterAWinIsTheNewlyObtainedOneElseACardCeremony()
    {
        Fresh();
        // SetNeedSample forces the next sample; with only default cards owned it picks the default
        // card ceremony.
        CeremonyNext.SetNeedSample();
        CeremonyNext.SampleAndPreloadIfNeed(DeckId.Default);
        Assert.Equal(CeremonyKey.CardDefault, CeremonyNext.GetKey(DeckId.Default));

        MyDeckHelper.ObtainItem(DeckDB.Find(new DeckItemKey(DeckId.Default, "default_card_wave")));
        // No SetNeedSample is called again, yet the next sample picks the newly obtained wave
        // card's ceremony, so obtaining the item marks a sample as needed.
        CeremonyNext.SampleAndPreloadIfNeed(DeckId.Default);
        var wave = CeremonyNext.GetKey(DeckId.Default);
        Assert.Equal(CeremonyType.Card, wave.Type);
        Assert.Equal("default_card_wave", wave.ItemId);
    }

    [Fact]
    public void NotEnoughCoinsBuysNothing()
    {
        Fresh();
        // 99 is one coin short of the 100 a coin gasha costs and 29 one short of the 30 a puzzle
        // costs, so neither buy happens and wallet, decks and gallery stay as they were.
        Wallet.ForceSet((Money)99);
        Assert.False(DeckGasha.CanBuyGashaWithCoin());
        Assert.False(DeckGasha.BuyGashaWithCoin(out _));
        Wallet.ForceSet((Money)29);
        Assert.Null(GalleryShop.TryBuyPuzzle(new GalleryFrameKey(DeckId.Penguin, 0)));
        Assert.Equal(29, (int)Wallet.Money);
        Assert.Equal(1, MyDeck.OwnCount);
        Assert.Equal(0, MyGallery.TotalPieces);
    }

    [Fact]
    public void NothingLeftToDrawRefusesCoinAndCashGasha()
    {
        Fresh();
        // With everything gashable owned, the coin gasha is refused and the cash gasha is refused
        // before any grant: its success callback throws if it is ever called.
        OwnAllGashable();
        Wallet.GiveForDebug((Money)1000);
        Assert.True(DeckGasha.IsAllItemCollected());
        Assert.False(DeckGasha.BuyGashaWithCoin(out _));
        TestStore.SetPays(true);
        try
        {
            Assert.False(DeckGasha.RequestBuyGashaWithCash(_ => throw new Exception("granted"), null));
        }
        finally
        {
            TestStore.SetPays(false);
        }
        // 1100 is the starting 100 plus the 1000 given, untouched.
        Assert.Equal(1100, (int)Wallet.Money);
    }
}
