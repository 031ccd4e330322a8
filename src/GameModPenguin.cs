/*
 * Implements the penguin deck's board effects. Awake loads the sound effects. DoInstall loads the
 * deck's balance data and starts a coroutine for each effect the deck has: footprints plus the
 * high, lost and shy spawners. All effect objects live under VolatileParent. When the ceremony is
 * about to start, every coroutine is halted, each spawner is stopped, and that parent is hidden.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class GameModPenguin : GameMod
    {
        public readonly static AudioUrl SEPenguinAppear = NewSE("Eff_penguine_appear");
        public readonly static AudioUrl SEPenguinJump = NewSE("Eff_penguine_jump");
        public readonly static AudioUrl SEPenguinJumpGroup = NewSE("Eff_penguine_Jump_group");
        public readonly static AudioUrl SEPenguinDisappear = NewSE("Eff_penguine_disappear");
        public readonly static AudioUrl SEPenguinTouch = NewSE("Eff_penguine_touch");
        public readonly static AudioUrl SEPenguinStun = NewSE("Eff_penguine_disappear_warble");

        private const float _seVolume = 0.3f;
        /// <summary>
        /// Registers a sound name under the penguin deck's id.
        /// </summary>
        private static AudioUrl NewSE(string name)
        {
            return NewSE(name, DeckId.Penguin);
        }

        public override DeckId Id => DeckId.Penguin;

        void Awake()
        {
            LoadSE(SEPenguinAppear);
            LoadSE(SEPenguinJump);
            LoadSE(SEPenguinJumpGroup);
            LoadSE(SEPenguinDisappear);
            LoadSE(SEPenguinTouch);
            LoadSE(SEPenguinStun);
        }

        public GameObject PrefabPenguinHigh;
        public GameObject PrefabPenguinDizzy;
        public GAFInternal.Core.GAFBaseClip PrefabPenguinLost;
        public GameObject PrefabPenguinShy;
        private GameModPenguinBalance _balance;

        public FXDeckPenguinFootPrints FootPrints;

        private FXDeckPenguinLostSpawner _penguinLostSpawner;
        private FXDeckPenguinHighSpawner _penguinHighSpawner;
        private FXDeckPenguinShySpawner _penguinShySpawner;



        /// <summary>
        /// A spawner is created only when its effect is present. Otherwise its field stays null,
        /// which is why the ceremony handler checks each one before calling Stop.
        /// </summary>
        protected override void DoInstall()
        {
            _balance = R.DeckLoad.InGame(DeckId.Penguin).LoadBalance<GameModPenguinBalance>();

            if (HasEffect("penguin_effect_footprint"))
            {
                FootPrints.Root = VolatileParent;
                // Footprint positions and angles pass through these converters, so the trail
                // follows the current screen aspect.
                FootPrints.ConvertPos = FootPrintsConvertPos;
                FootPrints.ConvertAngle = FootPrintsConvertAngle;
                StartCoroutine(UpdateFootPrints());
            }

            if (HasEffect("penguin_effect_high"))
            {
                _penguinHighSpawner = new FXDeckPenguinHighSpawner(this);
                StartCoroutine(_penguinHighSpawner.Play(_balance.PenguinHigh));
            }

            if (HasEffect("penguin_effect_lost"))
            {
                _penguinLostSpawner = new FXDeckPenguinLostSpawner(this);
                StartCoroutine(_penguinLostSpawner.Play(_balance.PenguinLost));
            }

            if (HasEffect("penguin_effect_shy"))
            {
                _penguinShySpawner = new FXDeckPenguinShySpawner(this);
                StartCoroutine(_penguinShySpawner.Play(_balance.PenguinShy));
            }
        }

        /// <summary>
        /// Every penguin sound plays at the fixed volume _seVolume (0.3).
        /// </summary>
        public void PlaySE(AudioUrl url)
        {
            SoundPlayer.PlaySE(url, _seVolume);
        }

        public override void OnScreenRotated(ScreenAspect aspect)
        {
            base.OnScreenRotated(aspect);
            // The converters above depend on IsTall, so a running footprint trail is stopped when
            // the screen rotates.
            FootPrints.Stop();
        }

        public override void OnCeremonyBeforeStart()
        {
            // StopAllCoroutines ends the spawner loops immediately. The Stop calls also clear each
            // spawner's active flag.
            base.StopAllCoroutines();

            FootPrints.Stop();
            if (_penguinHighSpawner != null) _penguinHighSpawner.Stop();
            if (_penguinShySpawner != null) _penguinShySpawner.Stop();
            if (_penguinLostSpawner != null) _penguinLostSpawner.Stop();

            // Hiding VolatileParent hides every penguin and footprint still on screen, since all
            // of them are parented there.
            VolatileParent.SetGOActive(false);
        }

        private static Vector2 FootPrintsConvertPos(Vector2 pos)
        {
            var tall = ScreenAspectHandler.IsTall();
            if (tall) return pos;
            // On wide screens, positions go through Perpendicular, and the angle converter below
            // adds 90 degrees to match.
            return pos.Perpendicular();
        }

        private static float FootPrintsConvertAngle(float angle)
        {
            var tall = ScreenAspectHandler.IsTall();
            if (tall) return angle;
            return angle + 90;
        }

        private IEnumerator UpdateFootPrints()
        {
            var period = _balance.FootPrints.Period;
            var defs = _balance.FootPrints.Defs;

            while (true)
            {
                // Checks once per second until the footprints can play again. Only then does the
                // random period begin.
                while (!FootPrints.CanPlay())
                {
                    yield return new WaitForSeconds(1);
                }

                var time = period.Uniform();
                yield return new WaitForSeconds(time);

                // _isCeremonyStart is re-checked after the wait, so no new trail starts once the
                // ceremony has begun.
                if (_isCeremonyStart) yield break;

                FootPrints.Play(defs.Random());
            }
        }
    }
}
