/*
 * Runs the tappable background animations of the library deck: two candles, a reading fairy, a
 * walking fairy, a picture frame, a door with a worm, and a spider. Awake loads the deck's asset
 * cache and sound effects. DoInstall reads which effects are enabled and builds only those under
 * Root, starting coroutines for the timed loops. Each frame while the game is in play and a touch
 * exists, Update offers the touch to each enabled effect in a fixed order and stops at the first
 * handler that returns true. Touch handlers and coroutines share two flags: _isPlayingFairyRead
 * and _shouldTurnFairyMove.
 */
namespace Solitaire
{
    using System;
    using System.Collections;
    using GAFInternal.Core;
    using UnityEngine;

    public class GameModLibrary : GameMod
    {
        public Sprite SpriteBookUp;
        public Sprite SpritebBookDown1;
        public Sprite SpritebBookDown2;
        public Sprite SpriteDoorHole;
        public GameObject Root;
        private GAFBaseClip _candle1;
        private GAFBaseClip _candle2;
        private GAFBaseClip _fairyMove;
        private GAFBaseClip _fairyRead;
        private GAFBaseClip _door;
        private GAFBaseClip _wormOut;
        private GAFBaseClip _wormIn;
        private GAFBaseClip _frame;

        /// <summary>
        /// Set once in DoInstall; Update checks the same flags, so the touch handler of an effect
        /// that was never built is never called with its null clip.
        /// </summary>
        private bool _hasCandle;
        private bool _hasFairyMove;
        private bool _hasFairyRead;
        private bool _hasFrame;
        private bool _hasWorm;
        /// <summary>
        /// Set when a reader tap sequence starts and cleared by the reader's end-frame triggers;
        /// while set, taps on both fairies are ignored.
        /// </summary>
        private bool _isPlayingFairyRead;
        /// <summary>
        /// Books sit at depth 2, clips at 1 and the walking fairy at 0.99, so each layer keeps its
        /// own depth.
        /// </summary>
        private const float _zBook = 2f;
        private const float _zGafObj = 1f;
        private const float _zFairyMove = 0.99f;
        /// <summary>
        /// Set in Awake; InstantiateGAF reads it, so Awake must run before any effect is built.
        /// </summary>
        private R.Deck _loader;
        /// <summary>
        /// Written by LoopTouchFairyMove and consumed by the PlayFairyMove coroutine on its next
        /// frame step, which then clears it.
        /// </summary>
        private bool _shouldTurnFairyMove;
        /// <summary>
        /// Starts at 0, so the first tap gives index 1.
        /// </summary>
        private int _lastFairyReadTapIdx;

        public override DeckId Id
        {
            get
            {
                return DeckId.Library;
            }
        }

        private static AudioUrl NewSE(string name)
        {
            return NewSE(name, DeckId.Library);
        }

        public static readonly AudioUrl SEFairyReadTap1 = NewSE("SE_Library_Reader_Touch_1");
        public static readonly AudioUrl SEFairyReadTap2 = NewSE("SE_Library_Reader_Touch_2");
        public static readonly AudioUrl SEFairyReadTap3 = NewSE("SE_Library_Reader_Touch_3");
        public static readonly AudioUrl SEFairyMoveTurn = NewSE("SE_Library_Turn");
        public static readonly AudioUrl SECandleGoOn = NewSE("SE_Library_Cnadle_GoOn");
        public static readonly AudioUrl SECandleGoOut = NewSE("SE_Library_Cnadle_GoOut");
        public static readonly AudioUrl SEDoorKnock = NewSE("SE_Library_Knock");
        public static readonly AudioUrl SEFrameWakeUp = NewSE("SE_Library_WakeUp");
        
        /// <summary>
        /// Gets the deck cache and preloads every sound effect declared above so later PlaySE calls
        /// find them.
        /// </summary>
        void Awake()
        {
            this._loader = R.DeckCache.Load(DeckId.Library);

            LoadSE(SEFairyReadTap1);
            LoadSE(SEFairyReadTap2);
            LoadSE(SEFairyReadTap3);
            LoadSE(SEFairyMoveTurn);
            LoadSE(SECandleGoOn);
            LoadSE(SECandleGoOut);
            LoadSE(SEDoorKnock);
            LoadSE(SEFrameWakeUp);
        }

        /// <summary>
        /// Loads the named prefab, takes its GAFBaseClip and instantiates a copy under Root; the
        /// returned clip is the copy, not the prefab.
        /// </summary>
        GAFBaseClip InstantiateGAF(string name)
        {
            var prefab = this._loader.LoadGAF(name);
            var result = prefab.GetComponent<GAFBaseClip>();
            return result.InstantiateToParent(this.Root.transform);
        }

        /// <summary>
        /// Each Init method runs only when its effect is enabled.
        /// </summary>
        protected override void DoInstall()
        {
            _hasCandle = HasEffect("library_effect_candle");
            _hasFairyRead = HasEffect("library_effect_fairyread");
            _hasFairyMove = HasEffect("library_effect_fairymove");
            _hasFrame = HasEffect("library_effect_frame");
            _hasWorm = HasEffect("library_effect_worm");

            if (_hasFairyMove) InitFairyMove();
            if (_hasFairyRead) InitFairyRead();
            if (_hasCandle) InitCandle();
            if (_hasFrame) InitFrame();
            if (_hasWorm) InitWorm();
        }

        /// <summary>
        /// Places the book and door-hole sprites, and the door clip stopped at frame 0. The two
        /// worm clips stay hidden until PlayWorm uses them. The spider loop starts here too, so the
        /// spider appears only when the worm effect is enabled.
        /// </summary>
        void InitWorm()
        {
            var doorBook = this.SpritebBookDown2.CreateGO("BookDown2");
            doorBook.transform.SetParent(this.Root.transform);
            doorBook.transform.localPosition = new Vector3(-2.66f, 1.08f, _zBook);

            var doorHole = this.SpriteDoorHole.CreateGO("doorhole");
            doorHole.transform.SetParent(this.Root.transform);
            doorHole.transform.localPosition = new Vector3(0.94f, 2.72f, 1.02f);

            this._door = this.InstantiateGAF("ani_15library-fx-door_baked");
            this._door.transform.localPosition = new Vector3(0.94f, 2.36f, _zGafObj);
            this._door.ToMovie().gotoAndStop(0);
            // When the door reaches frame 6 it switches back to its default sequence;
            // LoopTouchDoor accepts taps only in the "Default" sequence, so this re-enables the
            // door.
            this._door.addTrigger(x =>
            {
                x.ToMovie().setDefaultSequence(false);
            }, 6);

            this._wormOut = this.InstantiateGAF("ani_15library-fx-worm_go_baked");
            this._wormOut.SetGOActive(false);
            this._wormOut.transform.SetLocalPosZ(1.01f);
            this._wormIn = this.InstantiateGAF("ani_15library-fx-worm_come_baked");
            this._wormIn.SetGOActive(false);
            this._wormIn.transform.SetLocalPosZ(1.01f);
            this.StartCoroutine(this.PlaySpider());
        }

        /// <summary>
        /// The frame loops "steady" until FrameSleep switches it to "doze". The trigger at frame 67
        /// returns it to "steady" and restarts the sleep timer, so the doze-wake cycle repeats
        /// indefinitely.
        /// </summary>
        void InitFrame()
        {
            var pic = this.SpriteBookUp.CreateGO("BookUp");
            pic.transform.SetParent(this.Root.transform);
            pic.transform.localPosition = new Vector3(-1.99f, 2.74f, _zBook);

            _frame = this.InstantiateGAF("ani_15library-fx-picture_baked");
            _frame.transform.localPosition = new Vector3(-0.14f, 2.78f, _zGafObj);
            _frame.ToMovie().PlayLoopSequence("steady");

            Action<GAFBaseClip> reset = x => 
            {
                x.ToMovie().PlayLoopSequence("steady");
                this.StartCoroutine(FrameSleep());
            };
            _frame.addTrigger(reset, 67);
            this.StartCoroutine(FrameSleep());
        }

        IEnumerator FrameSleep()
        {
            // Both arguments are ints, so the int overload of Random.Range runs with an exclusive
            // maximum: the wait is a whole 5 to 9 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(5, 10));
            this._frame.ToMovie().PlayLoopSequence("doze");
        }

        /// <summary>
        /// An endless loop. The spider appears at one of three X positions and plays from frame 4.
        /// The cached 1.6 s delay sets how long it stays visible, and then it hides for 3 to 7
        /// whole seconds.
        /// </summary>
        IEnumerator PlaySpider()
        {
            WaitForSeconds delay = new WaitForSeconds(1.6f);
            float[] xArr = new []
            {
                -0.65f, 1.25f, 3.54f
            };
            
            var spider = this.InstantiateGAF("ani_15library-fx-spider_baked");
            spider.transform.localPosition = new Vector3(-0.65f, 2.22f, 3f);

            for (;;)
            {
                spider.SetGOActive(true);
                spider.transform.SetLocalPosX(xArr.Random());
                spider.ToMovie().gotoAndPlay(4);
                yield return delay;
                spider.SetGOActive(false);
                yield return new WaitForSeconds(UnityEngine.Random.Range(3, 8));
            }
        }

        /// <summary>
        /// Both candles loop "normal". The shared trigger returns a candle to "normal" when it
        /// reaches its given frame: 41 for the first candle, 48 for the second.
        /// </summary>
        void InitCandle()
        {
            this._candle1 = this.InstantiateGAF("ani_15library-fx-candle1_baked");
            this._candle1.transform.localPosition = new Vector3(-1.15f, 0.3f, _zGafObj);
            this._candle1.ToMovie().PlayLoopSequence("normal");

            this._candle2 = this.InstantiateGAF("ani_15library-fx-candle2_baked");
            this._candle2.transform.localPosition = new Vector3(2.88f, 2.37f, _zGafObj);
            this._candle2.ToMovie().PlayLoopSequence("normal");

            Action<GAFBaseClip> reset = x =>
            {
                x.ToMovie().PlayLoopSequence("normal");
            };
            this._candle1.addTrigger(reset, 41);
            this._candle2.addTrigger(reset, 48);

        }

        /// <summary>
        /// The reader loops "normal". Reaching any of the three trigger frames clears
        /// _isPlayingFairyRead and restores the loop, which ends a tap sequence and lets taps
        /// through again.
        /// </summary>
        void InitFairyRead()
        {
            var bookDown = this.SpritebBookDown1.CreateGO("BookDown1");
            bookDown.transform.SetParent(this.Root.transform);
            bookDown.transform.localPosition = new Vector3(1.36f, 1.08f, _zBook);

            this._fairyRead = this.InstantiateGAF("ani_15library-fx-fairy_read_baked");
            this._fairyRead.transform.localPosition = new Vector3(0.0f, 0.55f, _zGafObj);
            
            Action<GAFBaseClip> reset = x =>
            {
                this._isPlayingFairyRead = false;
                x.ToMovie().PlayLoopSequence("normal");
            };

            this._fairyRead.addTrigger(reset, 63);
            this._fairyRead.addTrigger(reset, 92);
            this._fairyRead.addTrigger(reset, 129);

            this._fairyRead.ToMovie().PlayLoopSequence("normal");
        }

        void InitFairyMove()
        {
            this._fairyMove = this.InstantiateGAF("ani_15library-fx-fairy_walk_baked");
            this.StartCoroutine(this.PlayFairyMove());
        }

        /// <summary>
        /// Each cycle shows the fairy, picks a random side and starts 3 units beyond that board
        /// edge. It walks for 18 s at 1 unit/s, so it covers 18 units, then hides for 8 to 14 whole
        /// seconds.
        /// </summary>
        IEnumerator PlayFairyMove()
        {
            var fairy = this._fairyMove.transform;
            fairy.localPosition = new Vector3(0f, 0.5f, _zFairyMove);

            const float speed = 1f;

            for (;;)
            {
                this._fairyMove.SetGOActive(true);
                var fromLeft = Sample.FlipACoin();
                // Translate moves along the fairy's own axes, so a 180 degree Y rotation reverses
                // its walking direction as well as its facing. A fairy starting from the right
                // therefore walks left.
                fairy.SetLocalAngleY(fromLeft ? 0 : 180);

                var startX = fromLeft ? GameBoardBound.Left - 3f : GameBoardBound.Right + 3f;
                fairy.SetLocalPosX(startX);

                var timeLeft = 18f;
                while (timeLeft > 0)
                {
                    var dt = Time.deltaTime;
                    timeLeft -= dt;
                    fairy.Translate(new Vector3(dt * speed, 0f));

                    // A turn request resets the timer to 18 s, so the turned fairy walks the full
                    // distance back the other way.
                    if (this._shouldTurnFairyMove)
                    {
                        timeLeft = 18f;
                        fromLeft = !fromLeft;
                        fairy.SetLocalAngleY(fromLeft ? 0 : 180);
                        this._shouldTurnFairyMove = false;
                    }

                    // Yields once per frame so each iteration advances by that frame's deltaTime.
                    yield return new WaitForEndOfFrame();
                }

                this._fairyMove.SetGOActive(false);
                yield return new WaitForSeconds(UnityEngine.Random.Range(8, 15));
            }
        }

        /// <summary>
        /// Returning true consumes the touch so later handlers in Update do not see it.
        /// </summary>
        bool LoopTouchFairyMove()
        {
            if (this._isPlayingFairyRead) return false;
            if (!GameCamerasHelper.HasWorldTouchInsideSquare(this._fairyMove.transform, 0.5f)) return false;

            this._shouldTurnFairyMove = true;
            SoundPlayer.PlaySE(SEFairyMoveTurn, 0.8f);
            return true;
        }

        /// <summary>
        /// Rejects taps while a tap sequence is playing, or when the current sequence name already
        /// starts with "tap". The chosen index selects both the sequence name and its matching
        /// sound.
        /// </summary>
        bool LoopTouchFairyRead()
        {
            if (this._isPlayingFairyRead) return false;
            if (!GameCamerasHelper.HasWorldTouchInsideSquare(this._fairyRead.transform, 0.5f)) return false;

            var clip = this._fairyRead.ToMovie();
            if (clip.GetCurrentSequenceName().StartsWith("tap")) return false;

            // Cycles 0→1, 1→2, 2→3, 3→1; for example, 3 % 3 + 1 = 1, so after "tap3" comes "tap1".
            this._lastFairyReadTapIdx = this._lastFairyReadTapIdx % 3 + 1;
            var seq = SB.Inst.Append("tap").Append(this._lastFairyReadTapIdx).ToString();
            clip.PlayOnceSequence(seq);
            this._isPlayingFairyRead = true;

            AudioUrl sfx = null;
            switch (this._lastFairyReadTapIdx)
            {
                case 1: sfx = SEFairyReadTap1; break;
                case 2: sfx = SEFairyReadTap2; break;
                case 3: sfx = SEFairyReadTap3; break;
            }

            SoundPlayer.PlaySE(sfx, 1f);
            return true;
        }

        /// <summary>
        /// Toggles the candle: "normal" plays "off" with the go-out sound, and "off" plays "on"
        /// with the go-on sound. In any other sequence, a hit still returns true, so the touch is
        /// consumed without any change and later handlers are skipped.
        /// </summary>
        bool LoopTouchCandle(GAFBaseClip clip)
        {
            if (!GameCamerasHelper.HasWorldTouchInsideSquare(clip.transform, 0.7f, 0f, 0.85f)) return false;

            var movie = clip.ToMovie();
            var seqName = movie.GetCurrentSequenceName();
            if (seqName == "normal")
            {
                movie.PlayOnceSequence("off");
                SoundPlayer.PlaySE(SECandleGoOut, 0.7f);
            }
            else if (seqName == "off")
            {
                movie.PlayOnceSequence("on");
                SoundPlayer.PlaySE(SECandleGoOn, 0.7f);
            }

            return true;
        }

        /// <summary>
        /// While the frame is in "steady", the touch passes on to the door check. In "doze" it
        /// plays "wake" with a sound. In any other sequence the touch is consumed with no action.
        /// </summary>
        bool LoopTouchFrame()
        {
            if (!GameCamerasHelper.HasWorldTouchInsideSquare(this._frame.transform, 0.5f)) return false;

            var clip = this._frame.ToMovie();
            var seqName = clip.GetCurrentSequenceName();
            if (seqName == "steady") return false;
            if (seqName == "doze")
            {
                clip.PlayOnceSequence("wake");
                SoundPlayer.PlaySE(SEFrameWakeUp, 0.8f);
            }
            return true;
        }

        /// <summary>
        /// Only the "Default" sequence accepts a tap, so tapping during open or close cannot start
        /// a second PlayWorm.
        /// </summary>
        bool LoopTouchDoor()
        {
            if (!GameCamerasHelper.HasWorldTouchInsideSquare(this._door.transform, 0.5f)) return false;
            var clip = this._door.ToMovie();
            var seqName = clip.GetCurrentSequenceName();
            if (seqName != "Default") return false;
            this.StartCoroutine(PlayWorm());
            return true;
        }

        /// <summary>
        /// Opens the door with a knock, then sends the outgoing worm linearly from the door to 1
        /// unit past the right board edge. It swaps to the returning worm for the trip back, then
        /// closes the door. Each wait equals its 6.5 s tween, so each swap happens when a movement
        /// ends.
        /// </summary>
        IEnumerator PlayWorm()
        {
            var doorMovie = this._door.ToMovie();
            doorMovie.PlayOnceSequence("open");
            SoundPlayer.PlaySE(SEDoorKnock, 0.8f);

            var startPos = new Vector2(0.92f, 2.42f);
            var endPos = new Vector2(GameBoardBound.Right + 1f, 2.42f);
            this._wormOut.SetGOActive(true);
            this._wormOut.transform.SetLocalPosXY(startPos);
            this._wormOut.transform.DOLocalMoveXY(endPos, 6.5f).SetEaseLinear();
            yield return new WaitForSeconds(6.5f);
            this._wormOut.SetGOActive(false);
            this._wormIn.SetGOActive(true);
            this._wormIn.transform.SetLocalPosXY(endPos);
            this._wormIn.transform.DOLocalMoveXY(startPos, 6.5f).SetEaseLinear();
            yield return new WaitForSeconds(6.5f);

            this._wormIn.SetGOActive(false);
            doorMovie.PlayOnceSequence("close");
        }

        /// <summary>
        /// The order of the checks below sets the priority when effects overlap: the first handler
        /// that returns true takes the touch.
        /// </summary>
        void Update()
        {
            if (!GM.Fsm.IsPlay()) return;
            if (!UnityHelper.HasTouch()) return;

            if (this._hasFairyMove && LoopTouchFairyMove()) return;
            if (this._hasFairyRead && LoopTouchFairyRead()) return;
            if (this._hasCandle && LoopTouchCandle(this._candle1)) return;
            if (this._hasCandle && LoopTouchCandle(this._candle2)) return;
            if (this._hasFrame && LoopTouchFrame()) return;
            if (this._hasWorm && LoopTouchDoor()) return;
        }
    }
}
