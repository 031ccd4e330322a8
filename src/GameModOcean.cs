/*
 * Runs the ocean deck effects. It creates the background water and passes rotation and ceremony
 * events on to it. On card moves it spawns birds and fish taken from two pools made in Awake. Each
 * spawn coroutine pulls an object, places and animates it, waits, then pushes it back. A rare king
 * bird is instantiated on its own, destroyed after 8 s, and followed by three ordinary birds.
 */
namespace Solitaire {
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class GameModOcean : GameMod {
    const float _probKingBird = 0.004f; // about 1/250.
    const float _birdZLevel = 40f;
    public FXDeckOceanBGWater PrefabBGWater;
    public GameObject PrefabBird, PrefabFish, PrefabKingBird;
    public Transform BirdPoolRoot, FishPoolRoot;
    bool _shouldPlayBird, _shouldPlayFish, _canPlayKingBird;
    FXDeckOceanBGWater _bgWater;
    MiniGOPool _birdPool, _fishPool;

    public override DeckId Id { get { return DeckId.Ocean; } }

    void Awake() {
        _birdPool = new MiniGOPool(10, BirdPoolRoot, () => PrefabBird.Instantiate());
        _fishPool = new MiniGOPool(10, FishPoolRoot, () => PrefabFish.Instantiate());
    }

    protected override void DoInstall() {
        _shouldPlayBird = HasEffect("ocean_effect_pelican");
        _shouldPlayFish = HasEffect("ocean_effect_flyingfish");
        _canPlayKingBird = HasEffect("ocean_effect_king_pelican");
        _bgWater = PrefabBGWater.InstantiateToParent(transform);
        Core.AddEventListener(new GameCoreEventListenerWithAction() {
            OnMove = OnCardMove
        });
    }

    public override void OnScreenRotated(ScreenAspect aspect) {
        base.OnScreenRotated(aspect);
        _bgWater.OnScreenRotated(aspect);
    }

    public override void OnCeremonyBeforeStart() {
        base.OnCeremonyBeforeStart();
        _bgWater.OnCeremonyStart();
    }

    public override void OnCeremonyEndOrSkip() {
        base.OnCeremonyEndOrSkip();
        _bgWater.OnCeremonyEnd();
    }

    void OnCardMove(MoveCommand command) {
        var move = command.Move;
        // Every move onto a tableau spawns a bird; with the king effect on, a 0.004 chance
        // replaces it with the king bird.
        if (_shouldPlayBird && move.To.IsTableau()) {
            if (_canPlayKingBird && Sample.FlipACoin(_probKingBird)) {
                StartCoroutine(SpawnKingBird());
            } else {
                StartCoroutine(SpawnBird());
            }
        }
        // A fish appears only when a card enters a foundation from a pile that is not a
        // foundation.
        if (_shouldPlayFish && !move.From.IsFound() && move.To.IsFound()) {
            StartCoroutine(SpawnFish());
        }
    }

    IEnumerator SpawnBird() {
        var bird = _birdPool.PullOrCreate();
        var duration = ResetAndPlayBird(bird);
        // The bird is returned after exactly its own flight time, which ResetAndPlayBird computes.
        yield return new WaitForSeconds(duration);
        _birdPool.PushOrDestroy(bird);
    }

    IEnumerator SpawnKingBird() {
        var bird = PrefabKingBird.InstantiateToParent(VolatileParent);
        const float pivotY = 1.9f;
        var t = bird.transform;
        // Parenting with worldPositionStays false keeps local values; the world position is then
        // set directly.
        t.SetParent(VolatileParent, false);
        t.position = new Vector3(
            GameBoardBound.Right,
            GameBoardBound.Bottom + pivotY + 3f,
            _birdZLevel + Random.value - 1f
            );
        // The object is destroyed after the same 8 s that its tweens last.
        const int duration = 8;
        t.DOMoveX(-15f, duration).SetEase(Ease.Linear).SetRelative();
        t.DOMoveY(0.4f, duration).SetEase(Ease.InOutFlash, 8f).SetRelative();
        Destroy(bird, duration);
        yield return new WaitForSeconds(1.2f);
        // Three ordinary birds follow the king, 0.3 s apart, starting 1.5 s after it.
        for (var i = 0; i != 3; ++i) {
            yield return new WaitForSeconds(0.3f);
            StartCoroutine(SpawnBird());
        }
    }

    IEnumerator SpawnFish() {
        var fish = _fishPool.PullOrCreate();
        ResetFish(fish);
        // The fish is returned after a fixed 3 s.
        yield return new WaitForSeconds(3f);
        _fishPool.PushOrDestroy(fish);
    }
    
    float ResetAndPlayBird(GameObject bird) {
        // One random value drives offset, scale, depth and duration together: rand 0.5 gives
        // offset 0.15, scale 0.7, z 40.0015 and an 9.2 s flight, so smaller birds fly slower.
        var rand = Random.value;
        var flyOffset = 0.3f * rand;
        var scale = 1f - flyOffset * 2f;
        // On tall screens the lowest start height rises from 1.2 to 1.6 above the board bottom.
        var height = ScreenAspectHandler.IsTall() ? 1.6f : 1.2f;
        var bottomY = GameBoardBound.Bottom + Random.Range(height, 3f);
        var z = _birdZLevel + flyOffset * 0.01f;
        const float pivotY = -0.83f;
        var inst = new Vector3(
            GameBoardBound.Right,
            bottomY - pivotY * scale,
            z
        );
        var t = bird.transform;
        t.SetParent(VolatileParent, false);
        t.SetLocalScale(scale);
        t.position = inst;
        var duration = 8f + flyOffset * 8f;
        t.DOMoveX(-15f, duration).SetEase(Ease.Linear).SetRelative();
        t.DOMoveY(0.1f, duration).SetEase(Ease.InOutFlash, 6f).SetRelative();
        return duration;
    }

    void ResetFish(GameObject fish) {
        var t = fish.transform;
        t.SetParent(VolatileParent, false);
        var scale = Random.Range(0.95f, 1.05f);
        t.SetLocalScale(scale);
        // X stays at least 1.2 in from the left edge and 1 in from the right edge of the board.
        var x = Random.Range(GameBoardBound.Left + 1.2f, GameBoardBound.Right - 1f);
        var inst = new Vector2(x, GameBoardBound.Bottom);
        // The pivot offset is scaled with the fish, and the result is placed at z -150.
        var pivot = new Vector2(-2.4f, 1.2f) * scale;
        fish.transform.position = (inst + pivot).To3(-150);
    }
}
}
