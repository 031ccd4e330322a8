/*
 * Adds optional decorative effects to a solitaire game mode, each enabled at install by a named
 * effect check: sprays at touch points, popcorn arcing below the board when a card moves to a
 * foundation, a victim clip that jumps across the board at intervals and can be tapped to knock it
 * away, and a tomato thrown at a hinted move's source after idle time. DoInstall reads the flags,
 * adds a listener that resets the idle counter, and calls Init, which creates parent transforms
 * and starts the timing coroutines. Update polls touches each frame while play is active. The
 * shared flags _isFlyingVictim, _isVictimShooted and _isFlyingTomato coordinate the coroutines so
 * that only one victim flight and one tomato throw run at a time.
 */
using DG.Tweening;
using GAFInternal.Core;
using UnityEngine;

namespace Solitaire
{
    public class GameModHotDog : GameMod
    {
        /// <summary>
        /// Ties each sound name to this deck's id so the four clips below are loaded and played
        /// under HotDog.
        /// </summary>
        private static AudioUrl NewSE(string name)
        {
            return NewSE(name, DeckId.HotDog);
        }
        public static readonly AudioUrl _seHotDogFlying = NewSE("Eff_Hotdog_Flying");
        public static readonly AudioUrl _seHotDogHit = NewSE("Eff_Hotdog_Hit");
        public static readonly AudioUrl _seTomatoFlying = NewSE("Eff_Tomato_Flying");
        public static readonly AudioUrl _seTomatoHit = NewSE("Eff_Tomato_Hit");

        /// <summary>
        /// Upper limit on spray instances alive under _sprayParent at once; further touches add
        /// nothing until some are gone.
        /// </summary>
        private const int _sprayMaxCount = 10;
        /// <summary>
        /// Number of one-second ticks CountForHint waits without a move, draw, recycle or undo
        /// before it throws a tomato.
        /// </summary>
        private const int _hintWaitSeconds = 20;
        /// <summary>
        /// Local z depths that keep each layer of effects apart.
        /// </summary>
        private const float _popcornZLevel = 41f;
        private const float _hillZLevel = 40f;
        private const float _victimZLevel = -40f;
        private const float _tomatoZLevel = -50f;
        private const float _sprayZLevel = -30f;

        private const float _effectVolumeHotDogFlying = 0.4f;
        private const float _effectVolumeHotDogHit = 0.35f;
        private const float _effectVolumeTomatoFlying = 0.15f;
        private const float _effectVolumeTomatoHit = 0.4f;

        public FXDeckHotDogSpray PrefabSpray;
        public GameObject PrefabHill;
        public GAFBaseClip PrefabTomato;
        public GAFBaseClip PrefabVictim;
        public GAFBaseClip PrefabShooting;

        public GameObject[] PrefabPopcorns = new GameObject[3];

        private Transform _sprayParent;
        private Transform _popcornParent;

        private GameObject[] _popcorns;
        private GAFBaseClip _tomato;
        private GAFBaseClip _victim;

        private bool _hasSpray;
        private bool _hasPopcorn;
        private bool _hasTomato;
        private bool _hasShoot;

        private bool _isFlyingTomato;
        private bool _isVictimShooted;
        private bool _isFlyingVictim;

        /// <summary>
        /// Direction of the current flight, so PlayVictimShooted knocks the victim further the same
        /// way it was travelling.
        /// </summary>
        private bool _victimFlip;
        /// <summary>
        /// Idle seconds, raised once per second by CountForHint and set back to zero by player
        /// actions or after a throw.
        /// </summary>
        private int _countForHint; 

        /// <summary>
        /// Starts at _sprayZLevel and drops by 0.1 for each spray, so newer sprays get distinct
        /// depths.
        /// </summary>
        private float _sprayPosZ = _sprayZLevel;

        public override DeckId Id
        {
            get { return DeckId.HotDog; }
        }

        /// <summary>
        /// Loads all four sounds up front, so later PlaySE calls find them ready.
        /// </summary>
        private void Awake()
        {
            LoadSE(_seHotDogFlying);
            LoadSE(_seHotDogHit);
            LoadSE(_seTomatoFlying);
            LoadSE(_seTomatoHit);
        }

        protected override void DoInstall()
        {
            _hasSpray = HasEffect("hotdog_effect_ketchup");
            _hasShoot = HasEffect("hotdog_effect_shoot");
            _hasPopcorn = HasEffect("hotdog_effect_popcorn");
            _hasTomato = HasEffect("hotdog_effect_tomato");

            // The hill background is created only with the popcorn effect; FXGround is set to hide
            // it when the ceremony starts.
            if (_hasPopcorn)
            {
                var hill = PrefabHill.InstantiateToParent(GM.BoardRoot);
                var groundBg = hill.AddComponent<FXGround>();
                groundBg.HideOnCeremonyStart = true;
                hill.transform.SetLocalPosZ(_hillZLevel);
            }

            // Init runs before the listener is added, so the coroutines and parents exist before
            // any move event arrives.
            Init();

            var listener = new GameCoreEventListenerWithAction();
            listener.OnMove = OnCardMove;
            // These reset the counter whether or not the tomato effect is on; OnCardMove checks
            // _hasTomato first.
            listener.OnRecycle = (x) => ResetCountForHint();
            listener.OnDraw = (x) => ResetCountForHint();
            listener.OnUndo = (x) => ResetCountForHint();
            Core.AddEventListener(listener);
        }

        private void Init()
        {
            if (_hasSpray)
            {
                _sprayParent = new GameObject("SprayParent").transform;
                _sprayParent.SetParent(VolatileParent);
            }

            if (_hasPopcorn)
            {
                _popcornParent = new GameObject("PopcornParent").transform;
                _popcornParent.SetParentAndLocalPos(VolatileParent, Vector2.zero.To3(_popcornZLevel));
            }

            if (_hasTomato)
            {
                StartCoroutine(CountForHint());
            }

            if (_hasShoot)
            {
                StartCoroutine(WaitingHotDog());
            }
        }

        /// <summary>
        /// Stopping every coroutine can cut a flight or throw short, so the flying flags are
        /// cleared here; otherwise they would stay true and block every later flight or throw once
        /// Init restarts the loops.
        /// </summary>
        public override void OnScreenRotated(ScreenAspect aspect)
        {
            base.OnScreenRotated(aspect);
            StopAllCoroutines();
            _isFlyingTomato = false;
            _isFlyingVictim = false;
            Init();
        }

        public override void OnCeremonyBeforeStart()
        {
            if (_victim != null)
            {
                _victim.SetGOActive(false);
            }
        }

        #region cook-pop-corn

        /// <summary>
        /// Each move to a foundation launches its own popcorn, so several can be in the air
        /// together.
        /// </summary>
        private void OnCardMove(MoveCommand command)
        {
            var move = command.Move;
            if (_hasPopcorn && move.To.IsFound())
            {
                StartCoroutine(PlayPopcorn());
            }

            if (_hasTomato)
            {
                ResetCountForHint();
            }
        }

        /// <summary>
        /// Waits a random 12 to 20 seconds, stops for good once the ceremony starts, creates the
        /// victim only on the first pass and reuses it, then waits for the whole flight before
        /// counting down again.
        /// </summary>
        private System.Collections.IEnumerator WaitingHotDog()
        {
            while (true)
            {
                var seconds = Random.Range(12f, 20f);
                yield return new WaitForSeconds(seconds);

                if (_isCeremonyStart)
                {
                    yield break;
                }

                if (_victim == null)
                {
                    _victim = PrefabVictim.InstantiateToParent(VolatileParent);
                }

                yield return FlyingVictim();
            }
        }

        private System.Collections.IEnumerator FlyingVictim()
        {
            if (_isFlyingVictim)
            {
                yield break;
            }

            _isFlyingVictim = true;
            _isVictimShooted = false;

            var duration = Random.Range(1.5f, 2.5f);
            var power = 1f;
            var t = _victim.transform;
            t.SetGOActive(true);

            // The flight starts within 2 units above the bottom edge and ends higher by a random
            // amount between 2 and CenterY + 2.
            var startY = Random.Range(GameBoardBound.Bottom, GameBoardBound.Bottom + 2f);
            var endY = startY + Random.Range(2f, GameBoardBound.CenterY + 2f);

            _victimFlip = Sample.FlipACoin();
            Vector2 startPos;
            Vector2 endPos;
            // A true flip runs from just beyond the right edge to just beyond the left edge; false
            // runs the other way.
            if (_victimFlip)
            {
                startPos = new Vector2(GameBoardBound.Right + 1f, startY);
                endPos = new Vector2(GameBoardBound.Left - 1f, endY);
                t.SetLocalAngleY(0);
            }
            else
            {
                startPos = new Vector2(GameBoardBound.Left - 1f, startY);
                endPos = new Vector2(GameBoardBound.Right + 1f, endY);
            }
            // Y angle 0 faces the right-to-left flight; 180 mirrors the clip for left-to-right.
            var angleY = _victimFlip ? 0f : 180f;
            t.SetLocalAngleY(angleY);

            // The victim starts tilted -50 degrees and turns to +50 over the jump.
            t.SetLocalAngle(-50f);
            t.localPosition = startPos.To3(_victimZLevel);
            t.DOLocalJump(endPos.To3(_victimZLevel), power, 1, duration).SetEase(Ease.InQuad);
            t.DOLocalRotate(new Vector3(0, angleY, 50), duration);
            SoundPlayer.PlaySE(_seHotDogFlying, _effectVolumeHotDogFlying);
            yield return new WaitForSeconds(duration);

            // If it was tapped mid-flight, PlayVictimShooted has taken over hiding it and clearing
            // _isFlyingVictim, so this exits without touching them.
            if (_isVictimShooted)
            {
                yield break;
            }

            t.SetGOActive(false);
            _isFlyingVictim = false;
        }

        private void ResetCountForHint()
        {
            _countForHint = 0;
        }

        /// <summary>
        /// When the count reaches 20 with hints enabled, FindHintAndPlayTomato sets it back to
        /// zero, so throws repeat every 20 idle seconds. With hints off the count keeps rising and
        /// a throw comes on the first tick after hints are turned on.
        /// </summary>
        private System.Collections.IEnumerator CountForHint()
        {
            if (_isCeremonyStart)
            {
                yield break;
            }

            _countForHint = 0;
            while (true)
            {
                yield return new WaitForSeconds(1f);

                if (_isCeremonyStart)
                {
                    yield break;
                }

                ++_countForHint;
                if (_countForHint >= _hintWaitSeconds && UserSettings.IsHintEnabled)
                {
                    FindHintAndPlayTomato();
                }
            }
        }

        private void FindHintAndPlayTomato()
        {
            // Reset comes before the search, so a null hint still waits another 20 seconds before
            // the next try.
            ResetCountForHint();

            var hintCommand = GameHeuristicSolver.RecommendMoveFromNotWaste(GM.Core);
            if (hintCommand == null)
            {
                return;
            }

            // The tomato lands on the position of the hinted move's source.
            Vector3 globalPos = GM.Layout.GetPos(hintCommand.Move.From);
            StartCoroutine(PlayTomato(globalPos));
        }

        private System.Collections.IEnumerator PlayTomato(Vector2 targetPos)
        {
            if (_isFlyingTomato)
            {
                yield break;
            }

            _isFlyingTomato = true;

            var endPos = targetPos.To3(_tomatoZLevel);
            // A target right of centre is thrown from just beyond the left edge and mirrored with
            // Y angle 180; a target at or left of centre comes from the right.
            var isFlip = endPos.x > GameBoardBound.CenterX;

            var startX = !isFlip ? GameBoardBound.Right + 1f : GameBoardBound.Left - 1f;
            // Example: a target at y = 2 gives a start y between -1 and 5, clamped into the
            // board's vertical bounds.
            var startY = Mathf.Clamp(endPos.y + Random.Range(-3f, 3f), GameBoardBound.Bottom, GameBoardBound.Top);
            var startPos = new Vector3(startX, startY, _tomatoZLevel);
            var angleY = !isFlip ? 0f : 180f;

            // The tomato is created once and reused; one frame passes after creation before the
            // clip is first controlled.
            if (_tomato == null)
            {
                _tomato = PrefabTomato.InstantiateToParent(VolatileParent);
                _tomato.transform.localPosition = startPos;
                yield return new WaitForEndOfFrame();
            }

            // Held on frame 0 during flight, then played from frame 0 on impact together with the
            // hit sound.
            _tomato.ToMovie().gotoAndStop(0);
            var t = _tomato.transform;
            t.localPosition = startPos;
            t.SetLocalAngleY(angleY);
            t.DOLocalJump(endPos, 0.4f, 1, 0.7f).SetEase(Ease.InQuad);
            t.SetLocalAngle(-180f);
            t.DOLocalRotate(new Vector3(0, angleY, 0), 0.7f);
            SoundPlayer.PlaySE(_seTomatoFlying, _effectVolumeTomatoFlying);
            yield return new WaitForSeconds(0.7f);

            _tomato.ToMovie().gotoAndPlay(0);
            SoundPlayer.PlaySE(_seTomatoHit, _effectVolumeTomatoHit);
            // The flag stays set through the 0.7 s flight and the 1.4 s hit, so a new throw cannot
            // restart the clip midway.
            yield return new WaitForSeconds(1.4f);

            _isFlyingTomato = false;
        }

        /// <summary>
        /// Picks one point left of CenterX - 1.5 and one right of CenterX + 1.5, both 2 units below
        /// the bottom edge. The coin decides the direction, and the popcorn is destroyed 0.5 s
        /// after its 2 s jump ends.
        /// </summary>
        private System.Collections.IEnumerator PlayPopcorn()
        {
            var flip = Sample.FlipACoin();
            var duration = 2f;
            var corn = PrefabPopcorns.Random().InstantiateToParent(_popcornParent);
            var y = GameBoardBound.Bottom - 2f;
            var pos1 = new Vector2(Random.Range(GameBoardBound.Left, GameBoardBound.CenterX - 1.5f), y);
            var pos2 = new Vector2(Random.Range(GameBoardBound.CenterX + 1.5f, GameBoardBound.Right), y);
            var startPos = !flip ? pos2 : pos1;
            var endPos = !flip ? pos1 : pos2;
            corn.transform.SetLocalPosXY(startPos);

            var power = Random.Range(3.5f, 8f);
            var t = corn.transform;
            t.DOLocalJump(endPos, power, 1, duration);
            t.DOLocalRotateBy(Random.Range(50f, 180f), duration);
            yield return new WaitForSeconds(duration + 0.5f);

            Destroy(corn);
        }

        #endregion

        #region spray

        /// <summary>
        /// Touches are handled only while the game state machine reports play.
        /// </summary>
        private void Update()
        {
            if (!GM.Fsm.IsPlay())
            {
                return;
            }

            UpdateSpray();
        }

        /// <summary>
        /// For each touch, a hit on the victim comes first, then any 2D collider at that point
        /// blocks the spray; with shooting on and spray off, touches only test the victim.
        /// </summary>
        private void UpdateSpray()
        {
            if (!_hasSpray && !_hasShoot)
            {
                return;
            }

            var touches = GameCamerasHelper.GetWorldTouchesInBoard();
            foreach (var touchPos in touches)
            {
                if (_hasShoot && CheckTouchVictim(touchPos))
                {
                    continue;
                }

                if (CheckCollider(touchPos))
                {
                    continue;
                }

                if (_hasSpray)
                {
                    PlaySpray(touchPos);
                }
            }
        }

        /// <summary>
        /// A zero-direction raycast reports colliders overlapping the point itself; one result slot
        /// is enough because only the count matters.
        /// </summary>
        private static bool CheckCollider(Vector2 worldPos)
        {
            RaycastHit2D[] results = new RaycastHit2D[1];
            var count = Physics2D.RaycastNonAlloc(worldPos, Vector2.zero, results);
            return count != 0;
        }

        private void PlaySpray(Vector2 touchPos)
        {
            // Once no sprays remain the depth starts over, so the offsets do not keep sinking: the
            // first ten get z from -30.1 to -31.0.
            if (_sprayParent.childCount == 0)
            {
                _sprayPosZ = _sprayZLevel;
            }

            if (_sprayParent.childCount >= _sprayMaxCount)
            {
                return;
            }

            var spray = PrefabSpray.InstantiateToParent(_sprayParent);
            _sprayPosZ += -0.1f;
            spray.transform.localPosition = touchPos.To3(_sprayPosZ);
            spray.Play();
        }

        #endregion

        #region victim_shooted

        /// <summary>
        /// Ignores touches while the victim is missing, already hit or hidden; otherwise a touch
        /// within InsideSquare distance 0.8 of its world position counts as a hit.
        /// </summary>
        private bool CheckTouchVictim(Vector2 touchPos)
        {
            if (_victim == null || _isVictimShooted || !_victim.IsGOActiveSelf())
            {
                return false;
            }

            var victimPos = _victim.transform.position;
            if (touchPos.InsideSquare(victimPos, 0.8f))
            {
                StartCoroutine(PlayVictimShooted());
                return true;
            }

            return false;
        }

        /// <summary>
        /// DOKill stops the jump and rotation tweens so they cannot fight the knock-away motion.
        /// The shooting clip appears at z -111 over the victim. After 0.1 s the victim moves 2 to 5
        /// units onward and to 2 units below the bottom edge while turning 760 degrees over 0.6 s.
        /// It is then hidden, and _isFlyingVictim is cleared so the next flight can start.
        /// </summary>
        private System.Collections.IEnumerator PlayVictimShooted()
        {
            var duration = 0.6f;

            _isVictimShooted = true;
            var t = _victim.transform;
            t.DOKill();

            var shoot = PrefabShooting.InstantiateToParent(VolatileParent);
            var shootPos = t.localPosition;
            shootPos.z = -111f;
            shoot.transform.localPosition = shootPos;
            SoundPlayer.PlaySE(_seHotDogHit, _effectVolumeHotDogHit);
            yield return new WaitForSeconds(0.1f);

            var posX = !_victimFlip ? shootPos.x + Random.Range(2f, 5f) : shootPos.x - Random.Range(2f, 5f);
            t.DOLocalMoveXY(new Vector2(posX, GameBoardBound.Bottom - 2f), duration).SetEaseLinear();
            t.DOLocalRotateBy(360 * 2 + 40, duration);
            yield return new WaitForSeconds(duration);

            t.SetGOActive(false);

            _isFlyingVictim = false;

            Destroy(shoot.gameObject);
        }

        #endregion
    }
}
