/*
 * Checks that user data survives saving and reloading: settings kept in PlayerPrefs, the JSON user
 * save, attendance and daily-bonus dates and the running-time counter. UseFreshDataPath points the
 * persistent data path at a new temporary folder at the start of each test, and SetupDBs loads the
 * tables the user state needs. Several tests switch CultureInfo.CurrentCulture between th-TH,
 * whose default calendar numbers years differently from en-US, and restore the caller's culture in
 * finally, checking that stored dates read back the same under either culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Solitaire;
using UnityEngine;
using Xunit;

public class PersistTests
{
    static string UseFreshDataPath()
    {
        // The folder is returned so a test can point back to it after switching away.
        var dir = Path.Combine(Path.GetTempPath(), "persist-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        return dir;
    }

    static void SetupDBs()
    {
        // Sets up the tables needed before a user save is loaded or built.
        KeyInt.Setup();
        Economy.Setup();
        AchievementDB.Setup();
        DeckThemeDB.Setup();
    }

    [Fact]
    public void SettingsAndEquippedDeckAreKeptAcrossAPrefsReload()
    {
        var dir = UseFreshDataPath();
        // Deleting the keys first starts the test from their defaults, whatever an earlier test
        // left.
        UserSettings.IsHintEnabled.Delete();
        UserSettings.Orientation.Delete();
        UserEquip.SetDeck(DeckId.Default);

        UserSettings.IsHintEnabled.Set(false);
        UserSettings.Orientation.Set(UserOrient.Landscape);
        UserEquip.SetDeck(DeckId.Space);
        // Save writes the prefs to the file under dir.
        PlayerPrefs.Save();

        // A new process: PlayerPrefs read again from the file, the settings built again.
        UseFreshDataPath();
        // DeleteAll runs while the path points to another folder; the path is then set back to dir
        // so the caches built below read what was saved there.
        PlayerPrefs.DeleteAll();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        // New caches are built instead of using UserSettings' own, so a value cached before the
        // reload cannot pass the assert; the key strings must match those the settings write.
        Assert.False(new PrefCacheBool(UserSettings.IsHintEnabled.Key, true));
        Assert.Equal(UserOrient.Landscape, new PrefCacheEnum<UserOrient>("UserSettings_ScreenOrientation", UserOrient.Auto).Get());
        Assert.Equal(DeckId.Space, new PrefCacheEnum<DeckId>("UserSettings_EquipDeck", DeckId.Default).Get());
    }

    [Fact]
    public void UserSaveRestoresCoinsDecksStatsAchievementsAndGallery()
    {
        UseFreshDataPath();
        SetupDBs();
        // PerPath keeps the folder of the first test that used it.
        File.Delete(PerPath.GetUserSavePath());
        // With the save file deleted, Load gives the default state: 100 coins and no Space deck.
        UserStateLocal.Load();
        Assert.Equal((Money)100, Wallet.Money);
        Assert.False(MyDeck.HasDeck(DeckId.Space));

        MyDeckHelper.ObtainDeck(DeckId.Space);
        StatDB.Total.Set(StatId.InGameWin, 7);
        // The first achievement in progress is moved on and its reward claimed, so after reload it
        // must be rewarded and no longer in progress.
        var achievement = AchievementUserState.EachOnProgress().First();
        AchievementUserState.TryProgressToNext(achievement);
        AchievementUserState.AcceptReward(achievement.Key);
        var frame = new GalleryFrameKey(DeckId.Space, 0);
        MyGallery.AddRandomPuzzle(frame);
        Wallet.ForceSet((Money)345);
        // The state is serialized before saving so the reloaded state can be compared with it as
        // JSON at the end.
        var saved = UserStateManager.Serialize();
        UserStateLocal.Save();

        // Loading defaults in between proves the restored values come from the file, not from what
        // was held in memory.
        UserStateManager.LoadDefault();
        Assert.Equal((Money)100, Wallet.Money);
        UserStateLocal.Load();

        Assert.Equal((Money)345, Wallet.Money);
        Assert.True(MyDeck.HasDeck(DeckId.Space));
        Assert.Equal(7, StatDB.Total.GetOrDefault(StatId.InGameWin, 0));
        Assert.True(AchievementUserState.IsRewarded(achievement.Key));
        Assert.False(AchievementUserState.IsOnProgress(achievement.Key));
        Assert.False(MyGallery.IsEmpty(frame));
        Assert.True(JToken.DeepEquals(saved, UserStateManager.Serialize()));
    }

    [Fact]
    public void AttendanceCountsConsecutiveDaysAndRestartsAfterAGap()
    {
        UseFreshDataPath();
        StatDB.Reset();
        AttendanceCounter.Clear();
        var today = TimeHelper.NowJustDate();

        // Two starts on the same day count as one day of attendance.
        AttendanceCounter.GameStartAndMeasure();
        AttendanceCounter.GameStartAndMeasure();
        Assert.Equal(1, StatDB.Total.GetOrDefault(StatId.ConsecutiveAttendance, 0));

        // A last start of yesterday makes today consecutive, 2, and moves the stored date to
        // today; two days back breaks the run and it restarts at 1.
        AttendanceCounter.ForceGetLastGameStartDate().Set(today.AddDays(-1));
        AttendanceCounter.GameStartAndMeasure();
        Assert.Equal(2, StatDB.Total.GetOrDefault(StatId.ConsecutiveAttendance, 0));
        Assert.Equal(today, AttendanceCounter.ForceGetLastGameStartDate().TryGet());

        AttendanceCounter.ForceGetLastGameStartDate().Set(today.AddDays(-2));
        AttendanceCounter.GameStartAndMeasure();
        Assert.Equal(1, StatDB.Total.GetOrDefault(StatId.ConsecutiveAttendance, 0));
    }

    [Fact]
    public void DailyBonusMultipliesTheFirstWinsOfADayAndStartsOverAfterMidnight()
    {
        UseFreshDataPath();
        SetupDBs();
        DailyBonus.Clear();

        // The first DailyBonusCount requests of a day get the multipliers in index order; any
        // request after them gets 1.
        for (int i = 0; i < Economy.DailyBonusCount; i++)
            Assert.Equal(Economy.GetDailyBonusMultiplier(i), DailyBonus.Request());
        Assert.Equal(1, DailyBonus.Request());

        var yesterday = DailyBonus.Serialize();
        // Rewriting the last-request date as yesterday and loading it starts a new day, so the
        // multipliers begin again at index 0.
        yesterday.LastRequestDate = Convert.ToString(TimeHelper.NowJustDate().AddDays(-1), CultureInfo.InvariantCulture);
        DailyBonus.Load(yesterday);
        Assert.Equal(1, DailyBonus.CalTodayRequest());
        Assert.Equal(Economy.GetDailyBonusMultiplier(0), DailyBonus.Request());
        Assert.Equal(Economy.GetDailyBonusMultiplier(1), DailyBonus.Request());

        // Saved under one culture, loaded under another.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // Today's state after two requests is saved under th-TH and loaded under en-US; the
            // count must still be 2, so the saved date is not read as another day.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            var today = DailyBonus.Serialize();
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            DailyBonus.Load(today);
            Assert.Equal(2, DailyBonus.CalTodayRequest());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void RunningTimeIsKeptAcrossAShortPause()
    {
        UseFreshDataPath();
        Engine.Reset();
        RunningTimeMeasure.Clear();

        // 300 steps give about 10 seconds, about 1/30 s per step.
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            RunningTimeMeasure.Update();
        }
        var elapse = RunningTimeMeasure.Elapse;
        Assert.InRange(elapse, 9.9f, 10.1f);

        // The 5 s run while paused is not counted, and the kept value is also the one stored under
        // the RunningTimeMeasure_Elapse pref.
        RunningTimeMeasure.Pause();
        Engine.RunFor(5f);
        RunningTimeMeasure.Resume();
        Assert.Equal(elapse, RunningTimeMeasure.Elapse);
        Assert.Equal(elapse, PlayerPrefs.GetFloat("RunningTimeMeasure_Elapse"));
    }

    [Fact]
    public void LastGameStartDateReadsBackUnderAnotherCulture()
    {
        UseFreshDataPath();
        var culture = CultureInfo.CurrentCulture;
        // A leap day, saved under th-TH and read back under en-US, must return as the same date.
        var date = new DateTime(2024, 2, 29);
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            AttendanceCounter.ForceGetLastGameStartDate().Set(date);
            var saved = AttendanceCounter.ForceGetLastGameStartDate().GetAsString();

            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            AttendanceCounter.ForceGetLastGameStartDate().SetWithString(saved);
            Assert.Equal(date, AttendanceCounter.ForceGetLastGameStartDate().TryGet());

            // A null string clears the date, so TryGet returns null.
            AttendanceCounter.ForceGetLastGameStartDate().SetWithString(null);
            Assert.Null(AttendanceCounter.ForceGetLastGameStartDate().TryGet());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
