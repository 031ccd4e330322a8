/*
 * Loads scenes through SceneLoader and checks the static Vars and start ids each scene reads;
 * other tests build screen components on plain GameObjects and run them with Engine's frame loop.
 * Fresh points data at a new temporary folder, resets Engine and user state, and subscribes
 * SceneLoader.OnSceneWasLoaded to sceneLoaded once per run. Prefab and Fill set a component's
 * public fields through reflection on an inactive object, so its Awake and OnEnable run only once
 * it is activated with the fields set; private handlers and fields are reached through reflection
 * the same way.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GAF.Core;
using Solitaire;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Moving between scenes through SceneLoader and the stand-in SceneManager: what each scene is given to show;
// then the screens' own parts (result, HUD, effects, layout helpers) as the frame loop plays them.
public class SceneTests
{
    /// <summary>
    /// Static so the handler is added once for the whole run; adding it on every Fresh would call
    /// OnSceneWasLoaded once per earlier test on each load.
    /// </summary>
    static bool _subscribed;

    static void Fresh()
    {
        var dir = Path.Combine(Path.GetTempPath(), "scene-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        Engine.Reset();
        UserStateManager.LoadDefault();
        DeckGashaInitial.Load();
        if (!_subscribed)
        {
            _subscribed = true;
            // As App.Init does.
            SceneManager.sceneLoaded += (scene, mode) => SceneLoader.OnSceneWasLoaded();
        }
    }

    /// <summary>
    /// The active scene's name, as SceneLoader's last load left it.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    static T Child<T>(GameObject parent) where T : Component
    {
        // The child is named after T and keeps its local transform under the parent.
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    static void Click(Component button)
    {
        // Calls the listener's OnClick directly, as a tap on the button would.
        UIEventListener.Get(button.gameObject).OnClick();
    }

    // T as its prefab would hold it, inactive: each public field of a component or GameObject type a child of its own
    // (a widget, a panel for a Transform), and the game's own components filled likewise.
    static T Prefab<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return (T)Fill(go, typeof(T));
    }

    static object Fill(GameObject go, Type type)
    {
        // A GameObject field gets the object itself; any other type first gets a UIWidget, or a
        // UIPanel for a Transform, unless the type is itself a UIRect, then the component; only
        // types from the game's assembly have their public GameObject and Component fields filled,
        // each with its own child, recursively.
        if (type == typeof(GameObject))
            return go;
        if (!typeof(UIRect).IsAssignableFrom(type))
            go.AddComponent(type == typeof(Transform) ? typeof(UIPanel) : typeof(UIWidget));
        // A Transform field takes the object's existing transform instead of adding one.
        var c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
        if (type.Assembly == typeof(ResultContent).Assembly)
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(go.transform, false);
                    f.SetValue(c, Fill(child, f.FieldType));
                }
        return c;
    }

    // The OpenChest scene's OK button (the scene's art is not here, so its handler is reached directly).
    static void ClickOkOnOpenChest()
    {
        var main = new GameObject("OpenChest").AddComponent<OpenChestMain>();
        // Each call adds a new OpenChestMain and invokes its private OnClickOk.
        typeof(OpenChestMain).GetMethod("OnClickOk", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
    }

    [Fact]
    public void CoinGashaOpensTheChestSceneForItsResultAndOkOpensThatDeckDetail()
    {
        Fresh();
        // Twice the gasha price is given, so one draw is paid for and coins remain.
        Wallet.GiveForDebug((Money)((int)Economy.PriceOfDeckGasha * 2));

        Assert.True(DeckGashaHelper.BuyGashaWithCoinAndLoadScene(false));

        Assert.Equal("OpenChest", Scene);
        var vars = OpenChestMain.Vars;
        Assert.True(vars.GashaResultToShow.IsNew);
        Assert.True(MyDeck.HasDeck(vars.GashaResultToShow.DeckId));
        Assert.Equal(OpenChestMain.PlayState.Intro, vars.PlayStart);
        Assert.True(vars.ShowMoreButton); // coins left for another
        Assert.False(vars.ShowResultNum);

        // OK on a single result opens DeckDetail on the drawn deck.
        ClickOkOnOpenChest();

        Assert.Equal("DeckDetail", Scene);
        Assert.Equal(vars.GashaResultToShow.DeckId, DeckDetailMain.StartDeckId);
    }

    [Fact]
    public void TenGashaResultsAreShownInTurnThenTheCallbackRuns()
    {
        Fresh();
        // As DeckGasha does once the store has paid for gasha.10.
        var results = IAPGive.GiveGasha10().ToArray();
        var done = 0;
        // The callback runs once, only after OK on the last of the ten; each earlier OK loads
        // OpenChest again with the next result, numbered 1 to 10.
        SceneLoader.LoadOpenChest(results, () => done++);

        for (var i = 0; i != results.Length; i++)
        {
            Assert.Equal("OpenChest", Scene);
            var vars = OpenChestMain.Vars;
            Assert.Equal(results[i], vars.GashaResultToShow);
            Assert.True(vars.ShowResultNum);
            Assert.Equal(i + 1, vars.ResultNumCur);
            Assert.Equal(10, vars.ResultNumLast);
            Assert.False(vars.ShowMoreButton);
            Assert.Equal(0, done);
            ClickOkOnOpenChest();
        }
        Assert.Equal(1, done);
        // The one-time OK override is cleared once used.
        Assert.Null(OpenChestMain.Vars.ClickOkOverrideOnce);
    }

    [Fact]
    public void FriendsCodeCloseGoesBackToTheSpaceDeckDetailItCameFrom()
    {
        Fresh();
        // Penguin's detail is loaded first, so the close target cannot simply be the last
        // DeckDetail shown.
        SceneLoader.LoadDeckDetail(DeckId.Penguin);

        // The Space deck's content: Enter code.
        SceneLoader.LoadFriendsCode(SceneLoader.FriendsCodeLoadFrom.DeckDetail);
        Assert.Equal("FriendsCode", Scene);

        var root = new GameObject("FriendsCode");
        // The root stays inactive while the buttons and input are wired, so Main's Awake and
        // OnEnable find them set; the Input's own object stays inactive.
        root.SetActive(false);
        var main = root.AddComponent<Solitaire.FriendsCode.Main>();
        var close = Child<UIWidget>(root);
        main.CloseButtons = new[] { close };
        main.RequestButton = Child<UIWidget>(root);
        var input = new GameObject("Input");
        input.SetActive(false);
        main.Input = input.AddComponent<Solitaire.FriendsCode.Input>();
        root.SetActive(true);

        Click(close);

        Assert.Equal("DeckDetail", Scene);
        // Close returns to the Space deck, whose content opened FriendsCode, not to Penguin.
        Assert.Equal(DeckId.Space, DeckDetailMain.StartDeckId);
    }

    [Fact]
    public void AttendanceAchievementIsCheckedWhenASceneStarts()
    {
        Fresh();
        // Attendance index 1 is still in progress at 2 consecutive days when Challenge starts,
        // completes at 3 when Game starts, and leaves no further item in the group.
        var key = new AchievementKey("Attendance", (AchievementIdx)1);
        Assert.True(AchievementUserState.IsOnProgress(key));

        StatDB.Total.Set(StatId.ConsecutiveAttendance, 2);
        SceneLoader.LoadChallenge();
        Assert.True(SceneLoader.IsChallengeScene());
        Assert.True(AchievementUserState.IsOnProgress(key));

        StatDB.Total.Set(StatId.ConsecutiveAttendance, 3);
        SceneLoader.LoadGame();
        Assert.True(SceneLoader.IsGameScene());
        Assert.False(AchievementUserState.IsOnProgress(key));
        Assert.Null(AchievementUserState.FindOnProgressForGroup("Attendance"));
    }

    // The game scene's table effects, on objects set up as their prefabs would be (the prefabs are not here).
    [Fact]
    public void GameSceneEffectsRunToTheirEnd()
    {
        Fresh();
        var butterfly = new GameObject("Butterfly").AddComponent<FXButterfly>();
        butterfly.Clip = Child<GAFBakedMovieClip>(butterfly.gameObject);
        var sat = false;
        butterfly.OnSit = () => sat = true;
        butterfly.HeadTo(new Vector2(0.2f, 0f), false, true);      // no shadow clip
        // The butterfly must sit within one second of heading to its spot.
        Assert.True(Engine.RunUntil(() => sat, 1f));

        var rocket = new GameObject("Rocket").AddComponent<FXDeckSpaceRocket>();
        // One step first lets the rocket's Start run before the win broadcast it reacts to.
        Engine.Step();
        GameBroadcast.OnJustWin.CheckAndCall();
        Engine.RunFor(4.1f);
        // Unity's overloaded == reports a destroyed object as null, so the rocket has removed
        // itself within 4.1 s of the win.
        Assert.True(rocket == null);

        var game = new GameObject("Game");
        game.SetActive(false);
        var gm = game.AddComponent<GameManager>();
        // The inactive GameManager gets its ceremony manager and a one-card core through
        // reflection.
        typeof(GameManager).GetProperty("CeremonyManager").SetValue(gm, new CeremonyManager(gm));
        typeof(GameManager).GetProperty("Core").SetValue(gm, new GameCore(DrawRule.One));
        // HotDog and its shoot effect item are owned before the mod is installed.
        MyDeckHelper.ObtainDeckIfNotHas(DeckId.HotDog);
        MyDeckHelper.ObtainItem(DeckDB.Find(new DeckItemKey(DeckId.HotDog, "hotdog_effect_shoot")));
        var hotDog = new GameObject("HotDog").AddComponent<GameModHotDog>();
        var victimPrefab = new GameObject("Victim");
        victimPrefab.SetActive(false);
        hotDog.PrefabVictim = victimPrefab.AddComponent<GAFBakedMovieClip>();
        hotDog.Install(gm, new GameObject("Volatile").transform);
        var victim = typeof(GameModHotDog).GetField("_victim", BindingFlags.Instance | BindingFlags.NonPublic);
        // flies reads the private _victim field: true while a victim clip exists and its object is
        // active.
        Func<bool> flies = () => victim.GetValue(hotDog) is GAFBakedMovieClip clip && clip != null && clip.gameObject.activeSelf;
        Assert.True(Engine.RunUntil(flies, 21f));
        // A rotation mid-flight hides the victim after one step; a new flight must then start
        // within 21 s.
        hotDog.OnScreenRotated(ScreenAspect.Wide);                  // mid-flight
        Engine.Step();
        Assert.False(flies());
        Assert.True(Engine.RunUntil(flies, 21f));
    }

    [Fact]
    public void ConflictSlotShowsTheSyncTimeOfASaveWrittenUnderAnotherCulture()
    {
        Fresh();
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // Meta written under th-TH must show under en-US today's date, month/day/year, at the
            // start of the sync time text.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            var meta = UserStateHelper.GenerateMeta();
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            var slot = Prefab<ConflictPopupSaveSlot>();
            slot.ShowSave(new Solitaire.ServerApi.Member.SaveData { Meta = meta }, null);
            Assert.StartsWith(DateTime.Now.ToString("MM/dd/yyyy"), slot.LastSyncTime.text);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ResultScreenReusedAfterNextShowsTheRewardAgain()
    {
        Fresh();
        var content = Prefab<ResultContent>();
        // First show: one Step to start, Next, then a second of frames leaves the reward hidden.
        content.SetGOActive(true);
        var result = new GameResult { Money = new GameMoneyResult { EarnBase = (Money)10, DailyBonusMultiplier = 1 } };
        content.PrepareIntro(result, true);
        Engine.Step();
        Click(content.NextButtons.Next);
        Engine.RunFor(1f);
        Assert.False(content.Reward.IsGOActiveSelf());

        // Pushed to the pool, then pulled for the next win (HUDManager.ShowResultLayer).
        content.SetGOActive(false);
        content.SetGOActive(true);
        // The second PrepareIntro must show the reward again at x = 0, not as the first run left
        // it.
        content.PrepareIntro(result, true);
        Engine.RunFor(1f);
        Assert.True(content.Reward.IsGOActiveSelf());
        Assert.Equal(0f, content.Reward.transform.localPosition.x);
    }

    [Fact]
    public void TutorialButtonReenabledLeavesTheWinEventWhenDestroyed()
    {
        Fresh();
        // OnJustWin is a delegate, so equality with the saved value means the button's enable and
        // re-enable left no handler behind.
        var before = GameBroadcast.OnJustWin;
        var button = Prefab<HUDTutorialButton>();
        button.SetGOActive(true);
        Engine.Step();
        button.SetGOActive(false);
        button.SetGOActive(true);
        UnityEngine.Object.Destroy(button.gameObject);
        // Destroy takes effect at the end of the frame, hence the Step before the check.
        Engine.Step();
        Assert.Equal(before, GameBroadcast.OnJustWin);
    }

    [Fact]
    public void SpriteAnimationWithoutPlayOnStartWaitsForPlay()
    {
        Fresh();
        var go = new GameObject("Twinkle");
        go.SetActive(false);
        var renderer = go.AddComponent<SpriteRenderer>();
        var anim = go.AddComponent<SpriteAnimation>();
        var frame = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), Vector2.zero, 100f);
        // Renderer and frames are set on private fields while inactive; with PlayOnStart false,
        // half a second of frames neither plays nor sets a sprite.
        typeof(SpriteAnimation).GetField("_renderer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(anim, renderer);
        typeof(SpriteAnimation).GetField("_frames", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(anim, new[] { frame, frame });
        anim.PlayOnStart = false;
        go.SetActive(true);
        Engine.RunFor(0.5f);
        Assert.False(anim.IsPlaying);
        Assert.Null(renderer.sprite);

        // Play(0) shows frame 0 at once.
        anim.Play(0);
        Assert.True(anim.IsPlaying);
        Assert.Same(frame, renderer.sprite);
    }

    [Fact]
    public void FittedHeightOnAWideScreenAndWorldMovesUnderAScaledParent()
    {
        Screen.SetResolution(1920, 1080, true);
        var fitted = NGUIHelper.FittedScreenHeight();
        // Portrait is restored before the assert, so a failing assert cannot leave later tests on
        // a landscape screen.
        Screen.SetResolution(1080, 1920, true);
        Assert.Equal(750, fitted);

        var parent = new GameObject("Parent").transform;
        // With the parent scaled by 2, the moves land at world (4, -2), not (8, -4): MovePosX and
        // MovePosY move in world units.
        parent.localScale = new Vector3(2f, 2f, 1f);
        var child = new GameObject("Child").transform;
        child.SetParent(parent, false);
        child.MovePosX(4f);
        child.MovePosY(-2f);
        Assert.Equal(new Vector3(4f, -2f, 0f), child.position);
    }
}
