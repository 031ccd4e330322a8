/*
 * Builds the night deck scenery on a hill placed under the board and runs its optional effects.
 * DoInstall creates the hill and 20 stars. It also creates whichever of the house, sheep and moon
 * HasEffect enables, records the UFO and meteor flags, and subscribes to card moves. A move to a
 * foundation can start a UFO flight or a meteor, and every move steps the moon one frame. During
 * play, Update sends touches that hit no 2D collider to the drinking sheep. Ceremony hooks hide
 * the stars or launch flying sheep, depending on the effect id.
 */
namespace Solitaire {
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GAF.Assets;
using GAFInternal.Core;
using DG.Tweening;
public class GameModNight : GameMod {
    public GameObject PrefabHill;
    public GAFBaseClip PrefabHouse;
    public GAFBaseClip PrefabUFO;
    public GameObject PrefabSleepingSheep;
    public GameObject PrefabWalkingSheep;
    public GAFBaseClip PrefabDrinkingSheep;
    public GAFBaseClip PrefabMeteo;
    public GAFBaseClip PrefabMoon;
    public GAFBaseClip PrefabStar;
    public GameObject PrefabFlayingSheep;
    public static readonly AudioUrl _seSheepCrying = NewSE("Eff_Sheep_Crying");
    public static readonly AudioUrl _seUFO = NewSE("Eff_UFO");
    GameObject _hill;
    GAFBaseClip _ufo, _moon, _drinking;
    List<GAFBaseClip> _stars = new List<GAFBaseClip>();

    bool _hasHouse, _hasUFO, _hasMeteor, _hasMoon, _hasSheep;
    bool _isMovingUFO;
    uint _moonCount;

    public override DeckId Id { get { return DeckId.Night; } }

    static AudioUrl NewSE(string name) {
        return NewSE(name, DeckId.Night);
    }

    void Awake() {
        LoadSE(_seSheepCrying);
        LoadSE(_seUFO);
    }

    protected override void DoInstall() {
        _hill = PrefabHill.InstantiateToParent(GM.Board.transform);
        _hill.AddComponent<FXGround>().TallOffsetYOnResult = -1.2f;
        _hill.transform.SetLocalPosZ(30f);

        // Each star runs its own endless coroutine and is recorded in _stars so HideStars can
        // reach it.
        for (var i = 0; i < 20; ++i) {
            StartCoroutine(TwinkleStar());
        }
        _hasHouse = HasEffect("night_effect_house");
        if (_hasHouse) {
            StartCoroutine(HouseRoutine());
        }
        _hasSheep = HasEffect("night_effect_3sheeps");
        if (_hasSheep) {
            Init3Sheep();
        }
        _hasMoon = HasEffect("night_effect_moon");
        if (_hasMoon) {
            _moon = PrefabMoon.InstantiateToParent(_hill.transform);
            _moon.transform.localPosition = new Vector3(-2.4f, 3.81f, 10f);
        }
        _hasUFO = HasEffect("night_effect_ufo_small");
        _hasMeteor = HasEffect("night_effect_meteor");

        Core.AddEventListener(new GameCoreEventListenerWithAction() {
            OnMove = OnCardMove,
        });
    }

    /// <summary>
    /// Ids not listed here leave the instance as it is.
    /// </summary>
    public override void OnCeremonyAnimInit(GameObject inst, WinningCeremonyEffect effectDef) {
        switch (effectDef.Id) {
        case "night_anim_star":
            HideStars();
            break;
        case "night_anim_ufo_big":
            FlyingSheeps(inst.transform);
            break;
        case "night_anim_sheep_big":
            inst.transform.SetLocalPosZ(35f);
            break;
        }
    }

    void OnCardMove(MoveCommand command) {
        var move = command.Move;
        // Both effects need a move onto a foundation; the key's IsA result picks a UFO flight or a
        // meteor, so one move never starts both.
        if (_hasUFO && move.To.IsFound() && move.Key.IsA()) {
            StartCoroutine(MoveUFO());
        }
        if (_hasMeteor && move.To.IsFound() && !move.Key.IsA()) {
            StartCoroutine(MeteorShowers());
        }
        // Below are special objects in this deck.
        if (_hasMoon) {
            MoonStepByStep();
        }
    }

    void Update() {
        // Touches are handled only while the state machine reports play.
        if (!GM.Fsm.IsPlay()) return;
        UpdateTouch();
    }

    void UpdateTouch() {
        foreach (var pos in GameCamerasHelper.GetWorldTouchesInBoard()) {
            // A touch that hits any 2D collider is taken as used and never reaches the sheep
            // check.
            if (CheckCollider(pos)) continue;
            if (_hasSheep && CheckTouchSheep(pos)) continue;
        }
    }

    static bool CheckCollider(Vector2 worldPos) {
        // A zero direction and zero distance with a one-slot buffer only test whether some
        // collider overlaps the point.
        var hits = new RaycastHit2D[1];
        var count = Physics2D.RaycastNonAlloc(worldPos, Vector2.zero, hits, 0f);
        return count != 0;
    }

    bool CheckTouchSheep(Vector2 touchPos) {
        // _drinking is null when the sheep effect is off.
        if (_drinking == null) return false;
        var pos = (Vector2)_drinking.transform.position;
        const float Dist = 0.4f;
        if (touchPos.InsideSquare(pos, Dist)) {
            StartCoroutine(SheepCrying());
            return true;
        }
        return false;
    }

    void Init3Sheep() {
        var inst0 = PrefabSleepingSheep.InstantiateToParent(_hill.transform);
        var tr0 = inst0.transform;
        // The sleeping sheep sits higher on the hill when the house is present.
        if (_hasHouse) {
            tr0.localPosition = new Vector3(2.34f, 1.23f, -0.02f);
        } else {
            tr0.localPosition = new Vector3(2.35f, 0.35f, -0.02f);
        }
        _drinking = PrefabDrinkingSheep.InstantiateToParent(_hill.transform);
        _drinking.transform.localPosition = new Vector3(0.74f, 0.42f, -0.02f);
        // When the clip reaches frame 42, it switches to the looping "drink" sequence.
        _drinking.addTrigger(x => {
            _drinking.ToMovie().PlayLoopSequence("drink");
        }, 42);
        StartCoroutine(WalkingSheepRoutine());
    }

    IEnumerator SheepCrying() {
        var movie = _drinking.ToMovie();
        // Taps during an ongoing "maaa" sequence are ignored, so repeated taps do not restart it
        // or stack sounds.
        if (movie.GetCurrentSequenceName() == "maaa") yield break;
        movie.PlayOnceSequence("maaa");
        // The cry sound comes 1.3 s after the sequence starts.
        yield return new WaitForSeconds(1.3f);
        SoundPlayer.PlaySE(_seSheepCrying);
    }

    IEnumerator MeteorShowers() {
        var meteor = PrefabMeteo.InstantiateToParent(_hill.transform);
        var x = Random.Range(0f, 4f);
        var y = Random.Range(3f, 8f);
        var scale = Vector2.one * Random.Range(0.1f, 0.8f);
        var tr = meteor.transform;
        tr.localScale = scale.To3();
        tr.localPosition = new Vector3(x, y, 15f);

        // To invisible except some alpha margin.
        const float Margin = 1f;
        // The meteor moves down-left by y + 1 on both axes, so it always ends at y = -1; a start
        // at (2, 5) ends at (-4, -1).
        var alpha = y + Margin;

        var duration = Random.Range(1f, 5f);
        tr.DOLocalMoveXY(new Vector2(x - alpha, y - alpha), duration);
        // The meteor is destroyed once its random 1–5 s move is over.
        yield return new WaitForSeconds(duration);
        meteor.DestroyGO();
    }

    IEnumerator TwinkleStar() {
        var star = PrefabStar.InstantiateToParent(_hill.transform);
        _stars.Add(star);
        var x = Random.Range(-5f, 5f);
        var y = Random.Range(1f, 8f);
        var tr = star.transform;
        tr.localPosition = new Vector3(x, y, 20f);
        tr.localScale = Vector3.one * Random.Range(0.1f, 0.9f);

        // Each star replays from frame 0 after a new random 3–15 s wait.
        for (;;) {
            yield return new WaitForSeconds(Random.Range(3f, 15f));
            star.ToMovie().gotoAndPlay(0);
        }
    }

    public void HideStars() {
        foreach (var star in _stars) {
            star.SetGOActive(false);
        }
    }

    public void HideMoon() {
        if (_moon != null) {
            _moon.SetGOActive(false);
        }
    }

    /// <summary>
    /// The shown frame is the counter value before the increment; values 0 through getFramesCount()
    /// inclusive are passed before it wraps to 0, one step per card move.
    /// </summary>
    void MoonStepByStep() {
        if (_moon == null) {
            return;
        }
        var movie = _moon.ToMovie();
        movie.gotoAndStop(_moonCount);
        ++_moonCount;
        if (_moonCount > movie.getFramesCount()) {
            _moonCount = 0;
        }
    }

    IEnumerator WalkingSheepRoutine() {
        var walking = PrefabWalkingSheep.InstantiateToParent(_hill.transform);
        var tr = walking.transform;
        tr.localPosition = new Vector3(-2.5f, 0.23f, -0.02f);

        // The sheep walks for 10 s each way at constant speed and turns 180° about Y to face back.
        const float Duration = 10f;
        for (;;) {
            tr.localRotation = Quaternion.Euler(0f, 0f, 0f);
            tr.DOLocalMoveXY(new Vector2(-1f, 0.35f), Duration).SetEase(Ease.Linear);
            yield return new WaitForSeconds(Duration);

            tr.localRotation = Quaternion.Euler(0f, 180f, 0f);
            tr.DOLocalMoveXY(new Vector2(-2.5f, 0.23f), Duration).SetEase(Ease.Linear);
            yield return new WaitForSeconds(Duration);
        }
    }

    IEnumerator HouseRoutine() {
        var house = PrefabHouse.InstantiateToParent(_hill.transform);
        house.transform.localPosition = new Vector3(2.55f, 0.53f, -0.01f);

        // The house clip replays from frame 0 every 4–7 s.
        for (;;) {
            yield return new WaitForSeconds(Random.Range(4f, 7f));
            house.ToMovie().gotoAndPlay(0);
        }
    }

    IEnumerator MoveUFO() {
        // Only one flight runs at a time; moves during a flight start nothing, and a single UFO
        // instance is reused.
        if (_isMovingUFO) yield break;
        _isMovingUFO = true;
        if (_ufo == null) {
            _ufo = PrefabUFO.InstantiateToParent(_hill.transform);
        }
        _ufo.SetGOActive(true);

        var x = Random.Range(-2.5f, 2.5f);
        var y = Random.Range(-2f, -1f);
        _ufo.transform.localPosition = new Vector3(x, y, 8f);
        _ufo.ToMovie().gotoAndPlay(0);

        SoundPlayer.PlaySE(_seUFO, 0.2f);

        // The UFO is hidden 9 s after it starts, not when its clip ends.
        yield return new WaitForSeconds(9f);

        _ufo.SetGOActive(false);

        _isMovingUFO = false;
    }

    public void FlyingSheeps(Transform root) {
        StartCoroutine(FlyingSheepsRoutine(root));
    }

    IEnumerator FlyingSheepsRoutine(Transform root) {
        const float MoveTime = 1.5f;
        // The Z depth is set after 5 s and again 2 s later, before any sheep spawn.
        yield return new WaitForSeconds(5f);
        root.SetLocalPosZ(35f);
        yield return new WaitForSeconds(2f);
        root.SetLocalPosZ(35f);
        var rootScale = root.localScale;
        // Dividing by the root's scale gives each sheep its own size no matter how the ceremony
        // root is scaled.
        var sheepScale = new Vector3(1f / rootScale.x, 1f / rootScale.y, 1);
        for (var i = 0; i < 25; ++i) {
            var sheep = PrefabFlayingSheep.InstantiateToParent(root);
            var tr = sheep.transform;

            const int StartRangeMin = 180;
            const int StartRangeMax = 600;
            // The int overload gives a whole number from 180 to 599, which is then stored as a
            // float.
            float startX = Random.Range(StartRangeMin, StartRangeMax);

            const float EndRangeMin = 340f;
            const float EndRangeLength = 74f;
            // Start X is mapped into an end range that starts at 340 and is 74 wide: 180 gives per
            // ≈ 0.048 and end ≈ 343.5; 599 gives per ≈ 1.045 and end ≈ 417.3.
            var per = (startX - 160f) / 420f;
            var endX = per * EndRangeLength + EndRangeMin;

            tr.localPosition = new Vector3(startX, -1240f);
            tr.localScale = sheepScale;
            tr.DOLocalRotateForever(0.5f, true);
            // Move and shrink loop forever; with one sheep every 0.5 s, all 25 are out after about
            // 12.5 s.
            tr.DOLocalMoveXY(new Vector2(endX, -900f), MoveTime).SetEase(Ease.InCubic).SetLoops(-1);
            tr.DOScale(sheepScale * 0.4f, MoveTime).SetEase(Ease.InCubic).SetLoops(-1);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
}
