/*
 * Sets up the snow town scene: a hill under the board plus an optional train, fisherman, two
 * snowmen, skaters, snowball throwing and falling snow, each enabled by its own HasEffect check in
 * DoInstall. Most effects run as coroutines started there. The fisherman and both snowmen also
 * react to taps in Update, where a per-character flag blocks repeat taps until a frame trigger
 * returns the clip to its normal loop. Taps that no character takes throw a snowball unless they
 * land on a 2D collider. Init builds the snowball parent and the snowfall, and it runs again on
 * every screen rotation.
 */
using System.Collections;
using System;
using UnityEngine;

namespace Solitaire
{
    public class GameModSnowTown : GameMod
    {
        // シーンに張り付いてる
        public SnowTownHill PrefabHill;
        public GAFInternal.Core.GAFBaseClip PrefabSnowmanHi;
        public GAFInternal.Core.GAFBaseClip PrefabSnowmanSing;
        public GAFInternal.Core.GAFBaseClip PrefabFisherman;
        public GAFInternal.Core.GAFBaseClip PrefabSnowballl;
        public GameObject PrefabSnowing;
        public Sprite PrefabSkater1, PrefabSkater2;
        public Sprite PrefabTrain;

        /// <summary>
        /// NewSE registers each sound under the snow town deck, and Awake loads them.
        /// </summary>
        public static readonly AudioUrl _seSnowball = NewSE("Eff_SnowBall");
        public static readonly AudioUrl _seSnowmanHi = NewSE("Eff_Snowman_Hi");
        public static readonly AudioUrl _seSquirrelSing = NewSE("Eff_Squirrel_Sing");
        public static readonly AudioUrl _seTrain = NewSE("Eff_Train");
        public static readonly AudioUrl _seFisherman = NewSE("Eff_Fisherman");

        /// <summary>
        /// The first snowball sits 0.1 below this z and each later one 0.1 lower again; at most 10
        /// may exist at once.
        /// </summary>
        const float _snowballZLevel = -30;
        const int _snowballMaxCount = 10;

        Transform _snowballParent;

        SnowTownHill _hill;
        GAFInternal.Core.GAFBaseClip _snowmanHi, _snowmanSing, _fisherman, _snowball;
        SpriteRenderer _skater1, _skater2, _train;

        bool _hasSnowmanHi, _hasSnowmanSing, _hasFisherman, _hasSnowball, _hasSnowing;
        /// <summary>
        /// Each flag is set while a tap animation plays and cleared by the clip's frame trigger, so
        /// LoopTouch ignores repeated taps meanwhile.
        /// </summary>
        bool _isPlayingSnowmanHi, _isPlayingSnowmanSing, _isPlayingFisherman;

        public override DeckId Id { get { return DeckId.SnowTown; } }

        static AudioUrl NewSE(string name)
        {
            return NewSE(name, DeckId.SnowTown); 
        }

        void Awake()
        {
            LoadSE(_seSnowball);
            LoadSE(_seSnowmanHi);
            LoadSE(_seSquirrelSing);
            LoadSE(_seTrain);
            LoadSE(_seFisherman);
        }

        const float _seSnowmanHiVolume = 0.4f;
        const float _seSquirrelSingVolume = 0.4f;
        const float _seTrainVolume = 0.2f;

        protected override void DoInstall()
        {
            // 配置
            _hill = PrefabHill.InstantiateToParent(GM.Board.transform);
            var hillGround = _hill.GetOrAddComponent<FXGround>();
            hillGround.HideOnCeremonyStart = true; // 演出時に遠ざける
            hillGround.TallOffsetYOnResult = -1.2f;
            _hill.transform.SetLocalPosZ(30);

            if (HasEffect("snowtown_effect_trainstation"))
            {
                StartCoroutine(PlayTrainLoop());
            }
            else
            {
                // Without the train effect the bridge is hidden and PlayTrainLoop never runs, so
                // _train stays null.
                _hill.Bridge.SetActive(false);
            }

            _hasFisherman = HasEffect("snowtown_effect_fisherman");
            if (_hasFisherman)
            {
                StartCoroutine(PlayFisherman());
            }

            _hasSnowmanSing = HasEffect("snowtown_effect_snowman_small");
            if (_hasSnowmanSing)
            {
                StartCoroutine(PlaySnowmanSing());
            }

            _hasSnowmanHi = HasEffect("snowtown_effect_snowman_big");
            if (_hasSnowmanHi)
            {
                StartCoroutine(PlaySnowmanHi());
            }

            if (HasEffect("snowtown_effect_skater"))
            {
                StartCoroutine(PlaySkaterLoop());
            }

            _hasSnowball = HasEffect("snowtown_effect_throw");
            _hasSnowing = HasEffect("snowtown_effect_snowing");

            Init();
        }

        void Init()
        {
            if (_hasSnowball)
            {
                _snowballParent = new GameObject("SnowballParent").transform;
                // The parent is created only when snowball throwing is on. Update calls
                // UpdateSnowball only under the same flag, so PlaySnowball never sees a null
                // parent.
                _snowballParent.SetParent(VolatileParent);
            }
            if (_hasSnowing)
            {
                var go = PrefabSnowing.InstantiateToParent(VolatileParent);
                go.transform.SetLocalPosY(GameBoardBound.Top + 2);
            }
        }

        public override void OnScreenRotated(ScreenAspect aspect)
        {
            base.OnScreenRotated(aspect);
            Init();
        }

        // かたす必要はない
        IEnumerator PlayTrainLoop()
        {
            _train = PrefabTrain.CreateGO("train");
            _train.transform.SetParent(_hill.Bridge.transform);
            _train.SetGOActive(false);
            while (true)
            {
                // Both bounds are ints, so Unity's int overload applies and the wait is a whole
                // number of seconds from 18 to 119.
                float delay = UnityEngine.Random.Range(18, 120);
                yield return new WaitForSeconds(delay);

                // The train starts 3 units past the right edge and ends 3 past the left edge, so
                // it crosses the whole board in the 5 second linear tween. It is hidden when the
                // matching wait ends.
                Vector3 startPos = new Vector3(GameBoardBound.Right + 3, 1.44f, 3);
                Vector2 endPos = new Vector2(GameBoardBound.Left - 3, 1.44f);
                _train.transform.localPosition = startPos;
                _train.SetGOActive(true);
                _train.transform.DOLocalMoveXY(endPos, 5).SetEaseLinear();
                SoundPlayer.PlaySE(_seTrain, _seTrainVolume);

                yield return new WaitForSeconds(5);
                _train.SetGOActive(false);
            }
        }

        IEnumerator PlayFisherman()
        {
            _fisherman = PrefabFisherman.InstantiateToParent(_hill.Root.transform);
            _fisherman.transform.localPosition = new Vector3(-1.04f, 0.06f, -3);
            yield return new WaitForEndOfFrame(); // _fisherman.Start()が呼ばれるのを待つ
            _fisherman.ToMovie().PlayLoopSequence("normal");
            // Frame 31 ends a tap reaction. The trigger clears _isPlayingFisherman so taps are
            // accepted again, and it returns the clip to its normal loop.
            _fisherman.addTrigger(delegate(GAFInternal.Core.GAFBaseClip x) { _isPlayingFisherman = false; x.ToMovie().PlayLoopSequence("normal"); }, 31);
        }

        IEnumerator PlaySkaterLoop()
        {
            while (true)
            {
                float duration = 5;
                if (Sample.FlipACoin()) StartCoroutine(PlaySkater1(duration));
                else StartCoroutine(PlaySkater2(duration));
                // Waiting the full duration and then 2 to 4 more seconds means a skater's tween
                // has finished before that skater can be reused.
                yield return new WaitForSeconds(duration);
                yield return new WaitForSeconds(UnityEngine.Random.Range(2, 5));
            }
        }

        IEnumerator PlaySkater1(float duration)
        {
            float startX = GameBoardBound.Left - 2;
            // The skater is created on first use and reused for every later pass.
            if (_skater1 == null)
            {
                _skater1 = PrefabSkater1.CreateGO("skater1");
                _skater1.transform.SetParent(_hill.Root.transform);
            }
            _skater1.transform.localPosition = new Vector3(startX, -0.5f, -4);
            _skater1.transform.DOLocalMoveXY(new Vector2(1.5f, -0.5f), duration).SetEaseLinear();
            yield break;
        }

        IEnumerator PlaySkater2(float duration)
        {
            float startX = 1.5f;
            if (_skater2 == null)
            {
                _skater2 = PrefabSkater2.CreateGO("skater2");
                _skater2.transform.SetParent(_hill.Root.transform);
            }
            _skater2.transform.localPosition = new Vector3(startX, -0.5f, -4);
            // Goes the opposite way from skater1: from x 1.5 to 3 units past the left edge.
            _skater2.transform.DOLocalMoveXY(new Vector2(GameBoardBound.Left - 3, -0.5f), duration).SetEaseLinear();
            yield break;
        }

        IEnumerator PlaySnowmanHi()
        {
            _snowmanHi = PrefabSnowmanHi.InstantiateToParent(_hill.Root.transform);
            _snowmanHi.transform.localPosition = new Vector3(1.74f, 0.2f, -10);
            yield return new WaitForEndOfFrame(); // _snowmanHi.Start()が呼ばれるのを待つ
            _snowmanHi.ToMovie().PlayLoopSequence("normal");
            // セリフの最後に閉じた口にする（開いたまま止まらないように）
            _snowmanHi.addTrigger(delegate(GAFInternal.Core.GAFBaseClip x) { _isPlayingSnowmanHi = false; x.ToMovie().PlayLoopSequence("normal"); }, 40);
        }

        IEnumerator PlaySnowmanSing()
        {
            _snowmanSing = PrefabSnowmanSing.InstantiateToParent(_hill.Root.transform);
            _snowmanSing.transform.localPosition = new Vector3(0.4f, 0.14f, -10);
            yield return new WaitForEndOfFrame(); // _snowmanSing.Start()が呼ばれるのを待つ
            _snowmanSing.ToMovie().PlayLoopSequence("normal");
            // セリフの最後に閉じた口にする（開いたまま止まらないように）
            _snowmanSing.addTrigger(delegate(GAFInternal.Core.GAFBaseClip x) { _isPlayingSnowmanSing = false; x.ToMovie().PlayLoopSequence("normal"); }, 85);
        }

        IEnumerator PlaySESnowmanSing()
        {
            // Delays the singing sound 0.3 seconds after the tap starts the tap sequence.
            yield return new WaitForSeconds(0.3f);
            SoundPlayer.PlaySE(_seSquirrelSing, _seSquirrelSingVolume);
        }

        /// <summary>
        /// Returns true only when a new tap reaction starts. It sets the caller's flag through ref,
        /// so each character keeps its own flag. Update uses the result to play the matching sound
        /// and to stop checking the other targets.
        /// </summary>
        bool LoopTouch(GAFInternal.Core.GAFBaseClip clip, float halfWidth, ref bool isPlaying)
        {
            if (isPlaying) return false;
            if (GameCamerasHelper.HasWorldTouchInsideSquare(clip.transform, halfWidth, 0, 0))
            {
                var mc = clip.ToMovie();
                if (mc.GetCurrentSequenceName() != "tap") // 「もぎゅっ」が続けて再生されるのを防ぐ
                {
                    mc.PlayOnceSequence("tap");
                    isPlaying = true;
                    return true;
                }
            }
            return false;
        }

        void Update()
        {
            // Taps count only during play, before the ceremony, and on the frame the mouse button
            // goes down.
            if (!GM.Fsm.IsPlay()) return;
            if (_isCeremonyStart) return;
            if (!Input.GetMouseButtonDown(0)) return;

            // The else-if chain gives one reaction per click, checked in order: small snowman, big
            // snowman, fisherman, then a snowball.
            if (_hasSnowmanSing && LoopTouch(_snowmanSing, 0.7f, ref _isPlayingSnowmanSing))
            {
                StartCoroutine(PlaySESnowmanSing());
            }
            else if (_hasSnowmanHi && LoopTouch(_snowmanHi, 0.8f, ref _isPlayingSnowmanHi))
            {
                SoundPlayer.PlaySE(_seSnowmanHi, _seSnowmanHiVolume);
            }
            else if (_hasFisherman && LoopTouch(_fisherman, 0.4f, ref _isPlayingFisherman))
            {
                // The fisherman reuses the big snowman's volume.
                SoundPlayer.PlaySE(_seFisherman, _seSnowmanHiVolume);
            }
            else if (_hasSnowball)
            {
                UpdateSnowball();
            }
        }

        static bool CheckCollider(Vector2 worldPos)
        {
            RaycastHit2D[] hits = new RaycastHit2D[1];
            // A zero direction with zero distance tests the point itself, so any 2D collider under
            // the touch counts as a hit.
            int n = Physics2D.RaycastNonAlloc(worldPos, Vector2.zero, hits, 0);
            return n != 0;
        }

        float _snowballPosZ = _snowballZLevel;

        void UpdateSnowball()
        {
            foreach(var touchPos in GameCamerasHelper.GetWorldTouchesInBoard())
            {
                // 遊び場に被っていたらスキップ
                bool overlappedWithCard = CheckCollider(touchPos);
                if (overlappedWithCard) continue;
                PlaySnowball(touchPos);
            }
        }

        void PlaySnowball(Vector2 touchPos)
        {
            // An empty parent resets the depth counter, so z only keeps falling while earlier
            // balls still exist. With 10 balls alive, the throw is dropped before any sound plays.
            if (_snowballParent.childCount == 0) _snowballPosZ = _snowballZLevel;
            else if (_snowballParent.childCount >= _snowballMaxCount) return;

            // 投げすぎしても重さは変わらない
            SoundPlayer.PlaySE(_seSnowball, 0.4f);

            var go = PrefabSnowballl.InstantiateToParent<GAFInternal.Core.GAFBaseClip>(_snowballParent);
            // Each new ball gets a z 0.1 lower than the last (-30.1, then -30.2, and so on), so no
            // two live balls share a depth.
            _snowballPosZ += -0.1f; // 重なり順を制御
            go.transform.localPosition = touchPos.To3(_snowballPosZ);
            go.ToMovie().gotoAndPlay(0);
            // Each ball removes itself after 1.5 seconds, which frees room under the 10-ball
            // limit.
            go.DestroyGO(1.5f);
        }
    }
}
