/*
 * Runs the "high" penguin effect, which loops until stopped. Play waits a random delay and then
 * picks one of three outcomes by weight: a single jumping penguin, a dizzy penguin, or a staggered
 * group of jumpers. Every penguin is instantiated under the mod's VolatileParent and is destroyed
 * when its tween or timer ends. GameModPenguin starts Play as a coroutine and calls Stop. Stop
 * only takes effect the next time the wait finishes.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

namespace Solitaire
{
    public class FXDeckPenguinHighSpawner
    {
        private readonly GameModPenguin _mod;

        private bool _isActive;

        public FXDeckPenguinHighSpawner(GameModPenguin mod)
        {
            _mod = mod;
        }

        public IEnumerator Play(Def def)
        {
            _isActive = true;

            // The loop exits only through the _isActive check after each wait. A Stop that arrives
            // during a wait therefore prevents the next spawn, but the wait itself still runs out.
            while (true)
            {
                var delay = def.Delay.Uniform();
                yield return new WaitForSeconds(delay);
                if (!_isActive) yield break;

                var result = Sample.Weighted(def.Weight);
                // Weighted index 0, 1 and 2 map to High, Dizzy and SuperHigh. Any other value
                // spawns nothing for this round.
                switch (result)
                {
                    case 0: // High
                        SpawnHigh(def, 0, true);
                        break;
                    case 1: // Dizzy
                        SpawnDizzy();
                        break;
                    case 2: // SuperHigh
                        SpawnSuperHigh(def);
                        break;
                }
            }
        }

        public void Stop()
        {
            _isActive = false;
        }



        /// <summary>
        /// The penguin starts 0.6 to the left of a random effect position at the bottom of the
        /// board. Because the jump target is zero and the tween is relative, it hops in place
        /// JumpNum times over JumpDur and lands where it started. The object is destroyed when the
        /// jump completes.
        /// </summary>
        public void SpawnHigh(Def def, float delay, bool playSE)
        {
            var parent = _mod.VolatileParent;
            var go = _mod.PrefabPenguinHigh.InstantiateToParent(parent);
            var tr = go.transform;
            var startPos = GameBoardLayoutUtil.RandomEffectBottom();
            tr.SetParentAndLocalPos(parent, startPos - Vector2.right * 0.6f);
            tr
                .DOLocalJump(Vector3.zero, def.JumpPower, def.JumpNum, def.JumpDur)
                .SetRelative()
                .SetEase(Ease.Linear)
                .SetDelay(delay)
                .OnComplete(() => UnityEngine.Object.Destroy(go));

            if (playSE) _mod.PlaySE(GameModPenguin.SEPenguinJump);
        }

        /// <summary>
        /// Finds the bottom edge of the scoreboard widget: a point half the widget height below its
        /// local origin, transformed to world space. That point is then projected through the HUD
        /// camera against the main camera.
        /// </summary>
        private Vector2 GetScoreboardBottomPos()
        {
            var gm = GameManager.Cur;
            var hud = gm.HUD;
            var panel = hud.HUDPanel;
            var sbNGUI = panel.ScoreboardToShow;
            var widget = sbNGUI.FindWidget();
            var halfHeight = widget.height / 2f;
            var center = sbNGUI.transform.TransformPoint(new Vector2(0, -halfHeight));
            var pos = hud.Camera.Project(gm.MainCamera, center);
            return pos;
        }

        /// <summary>
        /// There are three placements: next to the waste on tall screens, just under the scoreboard
        /// when time and moves are shown, and otherwise below the stock base.
        /// </summary>
        private Vector3 GetDizzyEndPosition()
        {
            if (ScreenAspectHandler.IsTall())
            {
                return new Vector3(GameBoardLayout.WasteMid.x - 0.55f, GameBoardBound.Top - 0.2f, -150);
            }
            else
            {
                if (UserSettings.ShowTimeAndMove)
                {
                    return GetScoreboardBottomPos().To3() + new Vector3(0, -0.2f, -150);
                }
                else
                {
                    return GameBoardLayout.StockBase.To3(30) + new Vector3(0, -0.8f, 0);
                }
            }
        }

        public void SpawnDizzy()
        {
            // The penguin starts 1.457 above its target and then drops 1 over one second. It ends
            // 0.457 above the target and 0.334 to its left.
            var offset = new Vector2(-0.334f, 1.457f);
            var go = _mod.PrefabPenguinDizzy.InstantiateToParent(_mod.VolatileParent);
            var tr = go.transform;
            tr.localPosition = GetDizzyEndPosition() + offset.To3();
            tr.DOLocalMoveY(-1f, 1f).SetRelative();

            _mod.PlaySE(GameModPenguin.SEPenguinAppear);

            var gaf = go.GetComponent<GAFInternal.Core.GAFBaseClip>();
            // When the clip fires the trigger registered with 33, the penguin is sent off. Passing
            // -1 makes the exit move upward by 1.
            gaf.addTrigger((x) =>
            {
                HideAndDestroyDizzy(go, -1);
            }, 33);
        }

        private void HideAndDestroyDizzy(GameObject go, float move)
        {
            var tr = go.transform;
            // Both tweens last 3 seconds, matching the delayed Destroy below, so the object is
            // removed just as the motion ends.
            tr.DOLocalMoveY(-move, 3f).SetRelative();
            tr.DOLocalMoveX(-0.2f, 3f).SetRelative().SetEase(Ease.InOutFlash, 5, 0);

            _mod.PlaySE(GameModPenguin.SEPenguinStun);
            UnityEngine.Object.Destroy(go, 3);
        }

        /// <summary>
        /// Each penguin's start is staggered by SuperHighDelay. For example, 3 penguins with a
        /// delay of 0.2 start at 0, 0.2 and 0.4. Only the first one plays the single jump sound.
        /// The group sound plays once even when SuperHighNum is zero.
        /// </summary>
        public void SpawnSuperHigh(Def def)
        {
            var delay = 0f;
            for (int i = 0; i != def.SuperHighNum; ++i)
            {
                SpawnHigh(def, delay, i == 0);
                delay += def.SuperHighDelay;
            }

            _mod.PlaySE(GameModPenguin.SEPenguinJumpGroup);
        }



        [Serializable]
        public struct Def
        {
            public FloatRange Delay;

            /// <summary>
            /// These weights are indexed by outcome: 0 for High, 1 for Dizzy, 2 for SuperHigh.
            /// </summary>
            public int[] Weight;

            public float JumpPower;
            public int JumpNum;
            public float JumpDur;

            public float Dizzy;

            public int SuperHighNum;
            public float SuperHighDelay;
        }
    }
}
