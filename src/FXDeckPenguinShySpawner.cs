/*
 * Runs the "shy" penguin effect: a penguin peeks out from beside a board feature, waits, and
 * slides back. Play spawns one penguin after each random delay and does not wait for earlier ones
 * to leave, so penguins can overlap when the delay is shorter than their lifetime. The start point
 * and direction depend on screen aspect and handedness. Each penguin removes itself through a
 * trigger on its animation clip.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

namespace Solitaire
{
    public class FXDeckPenguinShySpawner
    {
        /// <summary>
        /// This one value serves as both the slide distance and the slide duration in seconds.
        /// </summary>
        private const float _moveX = 0.6f;

        private readonly GameModPenguin _mod;

        private bool _isActive;

        public FXDeckPenguinShySpawner(GameModPenguin mod)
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
                if (!_isActive) yield break;

                var move = SampleMove();
                Spawn(move);
            }
        }

        public void Stop()
        {
            _isActive = false;
        }

        private FXDeckPenguinMove SampleMove()
        {
            if (ScreenAspectHandler.IsTall())
            {
                return SampleTallMove();
            }
            else
            {
                return SampleWideMove();
            }
        }

        private FXDeckPenguinMove SampleTallMove()
        {
            // The integer Range returns 0, 1 or 2. Case 0 peeks from the outer foundation on the
            // hand side. Cases 1 and 2 peek from the bottom-left and bottom-right corners, offset
            // outward by 0.4 and up by 0.45, and face inward.
            var pat = UnityEngine.Random.Range(0, 3);
            switch (pat)
            {
                case 0:
                    if (UserSettings.IsRightHand)
                    {
                        return new FXDeckPenguinMove(GameBoardLayout.FoundLast, dirRight: true);
                    }
                    else
                    {
                        return new FXDeckPenguinMove(GameBoardLayout.FoundFirst, dirRight: false);
                    }
                case 1:
                    return new FXDeckPenguinMove(GameBoardBound.BL + new Vector2(-0.40000004f, 0.45f), dirRight: true);
                case 2:
                    return new FXDeckPenguinMove(GameBoardBound.BR + new Vector2(0.40000004f, 0.45f), dirRight: false);
                default:
                    throw new Exception($"case not handled: {pat}");
            }
        }

        private FXDeckPenguinMove SampleWideMove()
        {
            // In wide layouts, the penguin can peek from the last foundation, from the stock
            // heading the opposite way, or from the bottom corner on the hand side heading inward.
            var pat = UnityEngine.Random.Range(0, 3);
            switch (pat)
            {
                case 0:
                    return new FXDeckPenguinMove(GameBoardLayout.FoundLast, dirRight: UserSettings.IsRightHand);
                case 1:
                    return new FXDeckPenguinMove(GameBoardLayout.StockBase, dirRight: !UserSettings.IsRightHand);
                case 2:
                    if (UserSettings.IsRightHand)
                    {
                        return new FXDeckPenguinMove(GameBoardBound.BR + new Vector2(0.40000004f, 0.45f), dirRight: false);
                    }
                    else
                    {
                        return new FXDeckPenguinMove(GameBoardBound.BL + new Vector2(-0.40000004f, 0.45f), dirRight: true);
                    }
                default:
                    throw new Exception($"case not handled: {pat}");
            }
        }

        private void Spawn(FXDeckPenguinMove move)
        {
            var parent = _mod.VolatileParent;
            var go = _mod.PrefabPenguinShy.InstantiateToParent(parent);
            var tr = go.transform;
            // A negative x scale mirrors the sprite so that it faces left.
            tr.SetLocalScaleX(move.DirRight ? 1 : -1);
            // The penguin starts 0.33 behind the start point, against its direction, and 0.46
            // above it. It then slides 0.6 forward. For example, moving right from x = S, it goes
            // from S - 0.33 to S + 0.27.
            var posOffset = new Vector2(move.DirRight ? -0.33f : 0.33f, 0.46f);
            tr.localPosition = (move.Start + posOffset).To3(50);
            var moveX = move.DirRight ? _moveX : -_moveX;
            tr.DOLocalMoveX(moveX, _moveX)
                .SetRelative()
                .SetEase(Ease.Linear)
                ;

            _mod.PlaySE(GameModPenguin.SEPenguinAppear);

            var gaf = go.GetComponent<GAFInternal.Core.GAFBaseClip>();
            // When the clip fires the trigger registered with 26, the penguin retreats.
            gaf.addTrigger((x) =>
            {
                HideAndDestroy(go, moveX);
            }, 26);
        }

        private void HideAndDestroy(GameObject go, float moveX)
        {
            var tr = go.transform;
            // The reverse slide returns the penguin to its spawn position. Destroy uses the same
            // 0.6 as the tween, so the object vanishes when the slide ends.
            tr.DOLocalMoveX(-moveX, _moveX)
                .SetRelative()
                .SetEaseLinear();
            UnityEngine.Object.Destroy(go, _moveX);

            _mod.PlaySE(GameModPenguin.SEPenguinDisappear);
        }


        [Serializable]
        public struct Def
        {
            public FloatRange Delay;
        }
    }
}
