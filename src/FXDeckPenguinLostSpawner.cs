/*
 * Runs the "lost" penguin effect: one penguin at a time walks onto the board and loops an idle
 * animation. It leaves when it is tapped or after six loops. Play spawns a penguin after a random
 * delay and then polls every frame through LoopTouch. The next delay starts only once _clip has
 * been cleared by one of the two exit paths. _clip, _moveDist and _loopCnt describe the current
 * penguin and are reset on each Spawn.
 */
using DG.Tweening;
using GAFInternal.Core;
using System;
using System.Collections;
using UnityEngine;

namespace Solitaire
{
    public class FXDeckPenguinLostSpawner
    {
        private readonly GameModPenguin _mod;

        private bool _isActive;
        /// <summary>
        /// This is null whenever no penguin is on screen. Both exit paths clear it, and that is
        /// what ends the polling loop in Play.
        /// </summary>
        private GAFBaseClip _clip;
        /// <summary>
        /// The signed walk distance: +0.8 for rightward, -0.8 for leftward. The exits move by its
        /// negation to walk back out.
        /// </summary>
        private float _moveDist;
        private int _loopCnt;



        public FXDeckPenguinLostSpawner(GameModPenguin mod)
        {
            _mod = mod;
        }

        public IEnumerator Play(Def def)
        {
            _isActive = true;

            while (true)
            {
                var delay = def.Delay.Uniform();
                yield return new WaitForSeconds(delay);
                // Stop is checked only here. A Stop issued while a penguin is on screen lets that
                // penguin finish before the coroutine ends.
                if (!_isActive) yield break;

                var move = SampleMove();
                Spawn(move);

                // A zero-second wait resumes on the next frame, so a tap is checked once per frame
                // while the penguin exists.
                while (LoopTouch())
                {
                    yield return new WaitForSeconds(0);
                }
            }
        }

        public void Stop()
        {
            _isActive = false;
        }



        private void Spawn(FXDeckPenguinMove move)
        {
            // This guard keeps the single-penguin state from being overwritten while a previous
            // clip is still tracked.
            if (_clip != null)
            {
                Debug.LogError("clip already exists");
                return;
            }

            _moveDist = move.DirRight ? 0.8f : -0.8f;
            _loopCnt = 0;
            var parent = _mod.VolatileParent;
            _clip = _mod.PrefabPenguinLost.InstantiateToParent(parent);

            var movie = _clip.ToMovie();
            movie.setSequence("enter", true);

            _clip.addTrigger((x) =>
            {
                x.ToMovie().PlayLoopSequence("loop");
            }, 33);

            // This counts each time the trigger registered with 48 fires. On the sixth, the
            // penguin leaves on its own.
            _clip.addTrigger((x) =>
            {
                if (++_loopCnt == 6)
                {
                    HideAndDestroyByTimeout();
                }
            }, 48);

            var tr = _clip.transform;
            tr.localPosition = move.Start.To3(50);
            // The penguin is rotated -90 when heading right and 90 when heading left, so it faces
            // its walking direction.
            tr.SetAngle(move.DirRight ? -90 : 90);

            tr
                .DOMoveX(_moveDist, 1f)
                .SetRelative()
                ;

            _mod.PlaySE(GameModPenguin.SEPenguinAppear);
        }

        private static FXDeckPenguinMove SampleMove()
        {
            return ScreenAspectHandler.IsTall() ? SampleTallMove() : SampleWideMove();
        }

        private static FXDeckPenguinMove SampleTallMove()
        {
            var left2right = Sample.FlipACoin();
            // When the coin is true, the penguin starts 0.6 outside the right edge and walks left,
            // because it is given !left2right. When false, it mirrors this from the left edge. Its
            // height is random between Bottom + 1.3 and one unit below the vertical centre.
            var x = left2right ? GameBoardBound.Right + 0.6f : GameBoardBound.Left - 0.6f;
            var yEnd = GameBoardBound.CenterY - 1;
            var y = UnityEngine.Random.Range(GameBoardBound.Bottom + 1.3f, yEnd);
            var start = new Vector2(x, y);
            var ret = new FXDeckPenguinMove(start, !left2right);
            return ret;
        }

        private static FXDeckPenguinMove SampleWideMove()
        {
            var toFound = Sample.FlipACoin();
            var isRH = UserSettings.IsRightHand;
            // toRight is toFound XOR IsRightHand. For a right-handed layout, a stock start walks
            // left and a foundation start walks right.
            var toRight = toFound ? !isRH : isRH;

            var dirRightX = toRight ? -0.1f : 0.1f;

            Vector2 p;
            if (toFound)
            {
                p = GameBoardLayout.StockBase;
            }
            else
            {
                // The integer Range excludes its upper bound, so only foundation indices 1 to 3
                // are used.
                var foundIndex = UnityEngine.Random.Range(1, 4);
                p = GameBoardLayout.Found((FoundIdx)foundIndex);
            }

            return new FXDeckPenguinMove(p + new Vector2(dirRightX, 0), toRight);
        }

        private bool LoopTouch()
        {
            if (_clip == null) return false;
            // Returning true keeps Play polling. Only a left-button press this frame can end the
            // wait through a touch.
            if (!Input.GetMouseButtonDown(0)) return true;

            // The hit test uses a 0.6 square around the penguin's transform.
            if (GameCamerasHelper.HasWorldTouchInsideSquare(_clip.transform, 0.6f, 0, 0))
            {
                HideAndDestroyByTouch();
                return false;
            }

            return true;
        }

        /// <summary>
        /// The penguin walks back the way it came over 1 second and is destroyed at the same
        /// moment. Clearing _clip ends LoopTouch.
        /// </summary>
        private void HideAndDestroyByTimeout()
        {
            _clip.transform
                .DOMoveX(-_moveDist, 1)
                .SetRelative()
                ;

            UnityEngine.Object.Destroy(_clip.gameObject, 1);
            _clip = null;
            _mod.PlaySE(GameModPenguin.SEPenguinDisappear);
        }

        private void HideAndDestroyByTouch()
        {
            var movie = _clip.ToMovie();
            movie.PlayOnceSequence("exit");

            var tr = _clip.transform;
            // DOKill stops the entry walk first, so the tweens below are the only ones acting on
            // the transform.
            tr.DOKill();
            tr.DOPunchScale(Vector3.one * 0.15f, 0.3f, 5, 1);
            tr.DOLocalMoveX(-_moveDist, 1)
                .SetRelative()
                .SetDelay(1.5f)
                ;

            // The delay is 2.5 seconds: a 1.5 second pause plus the 1 second walk-out.
            UnityEngine.Object.Destroy(tr.gameObject, 2.5f);
            _clip = null;
            _mod.PlaySE(GameModPenguin.SEPenguinTouch);
        }



        [Serializable]
        public struct Def
        {
            public FloatRange Delay;
        }
    }
}
