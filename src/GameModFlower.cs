/*
 * Installs the flower deck's scenery: a water background, falling petals and butterflies, with
 * petals and butterflies each switched on by their own effect flag. All four coroutine enumerators
 * are built in Awake. DoInstall starts the ambient butterflies, and the game-state hooks start the
 * tap-to-start petals on the first Ready and the play petals and hint butterfly on the first Play.
 * Card move and undo events drop petals onto emptied columns and scare off the hint butterfly. A
 * win stops the routines, lowers the shared petal ground line, and fades out every petal and
 * butterfly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class GameModFlower : GameMod
    {
        /// <summary>
        /// Petals spread from the top sit at z 30, and petals dropped on an emptied column sit at z
        /// 20.
        /// </summary>
        const int _petalZ = 30;
        const int _petalEmptyTableauZ = 20;

        public override DeckId Id
        {
            get { return DeckId.Flower; }
        }

        public FXDeckFlowerWater PrefabFlowerWater;
        public FXDeckFlowerPetal PetalPrefab;

        public NameAndWeight[] PetalRandomSet;

        public FXButterfly ButterflyPrefab;

        public float PetalTapToStartInterval;
        public float PetalTapToStartIntervalVariance;
        public float PetalPlayInterval;
        public float PetalPlayIntervalVariance;

        public float ButterflyHintInterval;
        public float ButterflyHintIntervalVariance;
        public float ButterflyFlyingInterval;
        public float ButterflyFlyingIntervalVariance;

        /// <summary>
        /// Each routine is kept as one enumerator instance so that the same object can later be
        /// passed to StopCoroutine.
        /// </summary>
        IEnumerator<object> _routineButterflyFlying;
        IEnumerator<object> _routinePetalTapToStart;
        IEnumerator<object> _routinePetalPlay;
        IEnumerator<object> _routineButterflyHint;

        FXButterfly _butterflyHint;
        FXDeckFlowerWater _bgWater;

        /// <summary>
        /// This holds the card location the hint butterfly is heading to, and is null whenever no
        /// hint is out.
        /// </summary>
        CardLoc _butterflyHintDestination;

        bool _hasEffectPetal;
        bool _hasEffectButterfly;

        /// <summary>
        /// The petal intervals are copied as arguments when these are built, while the butterfly
        /// routines read their interval fields again on each loop.
        /// </summary>
        void Awake()
        {
            _routineButterflyFlying = RoutineButterflyFlying();
            _routinePetalTapToStart = RoutineSpreadPetal(PetalTapToStartInterval, PetalTapToStartIntervalVariance);
            _routinePetalPlay = RoutineSpreadPetal(PetalPlayInterval, PetalPlayIntervalVariance);
            _routineButterflyHint = RoutineButterflyHint();
        }

        protected override void DoInstall()
        {
            _hasEffectPetal = HasEffect("flower_effect_petal");
            _hasEffectButterfly = HasEffect("flower_effect_butterfly");

            // create background
            _bgWater = PrefabFlowerWater.InstantiateToParent(GM.BoardRoot);
            _bgWater.GetComponent<FXGround>().HideOnCeremonyStart = true;
            // The water background is placed at z 40, deeper than both petal depths.
            _bgWater.transform.SetLocalPosZ(40.0f);

            if (_hasEffectPetal)
                _bgWater.ShowAndMoveLeaves();

            // play always effect
            if (_hasEffectButterfly)
                StartCoroutine(_routineButterflyFlying);

            // Leaving Ready stops the tap-to-start routine and nulls it, so the null check on
            // entry keeps it from starting again.
            GM.Fsm.Get(GameState.Ready).AddFirstEnter(() =>
            {
                // if no effect, then exit.
                if (_hasEffectPetal && _routinePetalTapToStart != null)
                    StartCoroutine(_routinePetalTapToStart);
            }).AddExit(() =>
            {
                if (_routinePetalTapToStart == null)
                    return;

                StopCoroutine(_routinePetalTapToStart);
                _routinePetalTapToStart = null;
            });

            // These routines run until the win handler stops them; leaving Play does not stop
            // them.
            GM.Fsm.Get(GameState.Play).AddFirstEnter(() =>
            {
                // if no effect, then exit.
                if (_hasEffectPetal)
                    StartCoroutine(_routinePetalPlay);

                // if no effect, then exit.
                if (_hasEffectButterfly)
                    StartCoroutine(_routineButterflyHint);
            });

            GM.JustAfterWin += () =>
            {
                StopCoroutine(_routineButterflyFlying);
                StopCoroutine(_routinePetalPlay);
                StopCoroutine(_routineButterflyHint);

                // Moving the ground far below keeps petals airborne while they fade, and
                // OnScreenRotated no longer resets the ground once the game has been won.
                FXPetalBalance.WorldGroundY = -10.0f;

                FadeOutAllFXs();
            };

            GM.Core.AddEventListener(new GameCoreEventListenerWithAction
            {
                OnMove = OnCardMove,
                OnUndo = OnCardUndo
            });
        }

        public override void OnScreenRotated(ScreenAspect aspect)
        {
            base.OnScreenRotated(aspect);
            FXPetalBalance.DestroyX = ScreenAspectHelper.Switch(aspect, 6, 8);

            if (_bgWater != null)
                _bgWater.OnScreenRotated(aspect);

            if (!GM.HasWin)
                FXPetalBalance.WorldGroundY = GameBoardBound.Bottom + 1.0f;
        }

        void Update()
        {
            // The wind is advanced once per frame here and read by every petal through
            // FXPetalBalance.
            FXPetalBalance.UpdateWind();
        }

        #region Petal
        Vector2 RandomPetalLocation()
        {
            var x = Random.Range(GameBoardBound.Left, GameBoardBound.Right);
            var y = GameBoardBound.Top + 0.5f;

            return new Vector2(x, y);
        }

        /// <summary>
        /// Does a weighted pick: an integer pivot in [0, total) is reduced by each weight until it
        /// goes negative. With weights 3 and 1, pivots 0 to 2 pick the first entry and 3 picks the
        /// second. An empty set or a zero total logs an error and returns null.
        /// </summary>
        string SamplePetalSprite()
        {
            var totalWeight = 0;

            foreach (var nw in PetalRandomSet)
                totalWeight += nw.Weight;

            var pivot = Random.Range(0, totalWeight);

            foreach (var nw in PetalRandomSet)
            {
                pivot -= nw.Weight;

                if (pivot < 0)
                    return nw.Name;
            }

            Debug.LogError("sampling failed. wierd.");
            return null;
        }

        FXDeckFlowerPetal InstantiateRandomPetal()
        {
            var cardAtlas = R.DeckLoad.CardAtlas(DeckId.Flower);

            var instance = PetalPrefab.InstantiateToParent(VolatileParent);

            // The petal gets a random whole-degree start angle from 0 to 359.
            instance.transform.SetLocalAngle(Random.Range(0, 360));

            instance.Movement.Shadow.sprite = cardAtlas["Petal_shadow"];

            var spriteRenderer = instance.gameObject.GetComponent<SpriteRenderer>();

            spriteRenderer.sprite = cardAtlas[SamplePetalSprite()];

            var movement = instance.Movement;

            movement.Mass = FXPetalBalance.SampleMass();
            movement.Drag = FXPetalBalance.SampleDrag();

            movement.AngularVelocity = Sample.HalfSigned(60.0f);

            return instance;
        }

        /// <summary>
        /// Loops endlessly, spawning one petal at a random x just above the board top after each
        /// sampled wait. It stops only through StopCoroutine.
        /// </summary>
        IEnumerator<object> RoutineSpreadPetal(float interval, float intervalVariance)
        {
            for (;;)
            {
                yield return new WaitForSeconds(Sample.IntervalFrom(interval, intervalVariance));

                var petal = InstantiateRandomPetal();

                petal.transform.localPosition = RandomPetalLocation().To3(_petalZ);
            }
        }
        #endregion

        #region Butterfly
        
        IEnumerator<object> RoutineButterflyHint()
        {
            for (;;)
            {
                yield return new WaitForSeconds(Sample.IntervalFrom(ButterflyHintInterval, ButterflyHintIntervalVariance));

                ShowButterflyHint();

                // Polls every second until the hint butterfly is cleared, so at most one hint is
                // out and the next wait starts only after it has left.
                while (_butterflyHint != null)
                {
                    yield return new WaitForSeconds(1.0f);
                }
            }
        }

        IEnumerator<object> RoutineButterflyFlying()
        {
            for (;;)
            {
                yield return new WaitForSeconds(Sample.IntervalFrom(ButterflyFlyingInterval, ButterflyFlyingIntervalVariance));

                ShowFlyingButterfly();
            }
        }

        /// <summary>
        /// The butterfly flees if the touched card is its target, or if it is in the same tableau
        /// column at a pile index at or below the target's. For example, moving from pile 2 of
        /// column 3 lifts a target at pile 4 of column 3.
        /// </summary>
        bool ShouldFlee(CardLoc cardLoc)
        {
            if (_butterflyHintDestination == null)
                return false;

            if (cardLoc.Equals(_butterflyHintDestination))
                return true;

            // Moving two pair tableau card.
            if (!CardHelper.IsTableau(cardLoc) || !CardHelper.IsTableau(_butterflyHintDestination))
                return false;

            var currTableau = CardHelper.AsTableau(cardLoc);
            var destTableau = CardHelper.AsTableau(_butterflyHintDestination);

            if (currTableau.TableauIdx != destTableau.TableauIdx)
                return false;

            return currTableau.PileIdx <= destTableau.PileIdx;
        }

        #region Card Event
        public void OnCardMove(MoveCommand command)
        {
            if (_hasEffectPetal)
                DropPetalWhenEmptyingTableau(command);

            var cardLoc = command.Move.From;

            if (ShouldFlee(cardLoc))
                FleeButterflyHint();
        }

        public void OnCardUndo(CommandResult result)
        {
            if (!result.IsMove())
                return;

            // An undo takes the card back from where the move put it, so the move's destination is
            // the location checked.
            var cardLoc = result.AsMove().Command.Move.To;

            if (ShouldFlee(cardLoc))
                FleeButterflyHint();
        }
        #endregion

        Vector3 SampleButterflyPosition(float targetY, bool fromLeft)
        {
            const int butterflyZ = -150;

            var sample = Random.value;
            // The butterfly starts between 1 and 2 units outside the chosen board edge.
            var rateX = 1.0f + sample;

            var x = fromLeft?
                GameBoardBound.Left - rateX :
                GameBoardBound.Right + rateX;

            var y = targetY + Sample.HalfSigned(1.0f);

            var sampled = new Vector3(x, y, butterflyZ);

            return sampled;
        }

        Vector3 SampleButterflyPosition(bool fromLeft)
        {
            var rateY = Random.Range(GameBoardBound.Bottom, GameBoardLayoutUtil.EffectTopY);

            return SampleButterflyPosition(rateY, fromLeft);
        }

        void DropPetalWhenEmptyingTableau(MoveCommand command)
        {
            // Only moves that pass IsEmptyingTableauMoveExceptK drop a petal, and it lands at the
            // position of the emptied column.
            if (!command.IsEmptyingTableauMoveExceptK())
                return;

            var petal = InstantiateRandomPetal();

            var tableauIdx = CardHelper.AsTableau(command.Move.From).TableauIdx;

            var pos = GameBoardLayout.Tableau(tableauIdx);

            petal.transform.localPosition = pos.To3(_petalEmptyTableauZ);
        }

        FXButterfly InstantiateButterfly()
        {
            return ButterflyPrefab.InstantiateToParent(VolatileParent);
        }

        /// <summary>
        /// Returns false if a hint is already out or no recommended move starts outside the waste.
        /// Otherwise it spawns a butterfly right of the board at roughly the card's height and
        /// sends it to the card.
        /// </summary>
        public bool ShowButterflyHint()
        {
            // had already shown.
            if (_butterflyHint != null)
                return false;

            // hint
            var recommends = GameHeuristicSolver.RecommendCommands(GM.Core, false);

            Command command;

            if (!recommends.Find(x => x.IsMove() && !CardHelper.IsWaste(x.AsMove().Move.From), out command))
                return false;

            var cardLoc = command.AsMove().Move.From;

            _butterflyHintDestination = cardLoc;

            var pos = GM.Layout.GetPos(_butterflyHintDestination);

            _butterflyHint = InstantiateButterfly();
            _butterflyHint.transform.localPosition = SampleButterflyPosition(pos.y, false);

            // sit animation then destroy.
            _butterflyHint.HeadTo(pos, true, true);
            // When the butterfly sits, a 7-second callback is scheduled. It flees only if this
            // butterfly is still the hint, so a butterfly that has already fled is left alone.
            _butterflyHint.OnSit = () =>
            {
                var oldButterflyHint = _butterflyHint;

                _butterflyHint.DOCallbackSlow(7.0f, () =>
                {
                    if (oldButterflyHint == _butterflyHint)
                        FleeButterflyHint();
                });
            };

            return true;
        }

        public void FleeButterflyHint()
        {
            if (_butterflyHint == null)
                return;

            // The butterfly leaves off the left edge at its current height. The fields are cleared
            // at once so a new hint can be chosen while this one is still flying out.
            var posTarget = SampleButterflyPosition(_butterflyHint.transform.localPosition.y, true);

            _butterflyHint.HeadTo(posTarget, false, false);
            _butterflyHint.DestroyAfterReach = true;

            _butterflyHint = null;
            _butterflyHintDestination = null;
        }

        public void ShowFlyingButterfly()
        {
            var instance = InstantiateButterfly();

            var fromLeft = Sample.FlipACoin();

            var from = SampleButterflyPosition(fromLeft);
            // The ambient butterfly crosses to the opposite edge, ending near the height it
            // started at.
            var to = SampleButterflyPosition(from.y, !fromLeft);

            instance.transform.localPosition = from;

            instance.HeadTo(to, true, false);
            instance.DestroyAfterReach = true;
        }
        #endregion

        void FadeOutAllFXs()
        {
            {
                var petals = FindObjectsOfType<FXDeckFlowerPetal>();

                foreach (var p in petals)
                {
                    p.Movement.FadeOut(0.3f);
                    // Each object is destroyed after the same 0.3 s it takes to fade out.
                    p.DestroyGO(0.3f);
                }
            }
            {
                var butterflies = FindObjectsOfType<FXButterfly>();

                foreach (var b in butterflies)
                {
                    b.FadeOut(0.3f);
                    b.DestroyGO(0.3f);
                }
            }
        }
    }
}
