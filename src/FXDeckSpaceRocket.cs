/*
 * Flies a rocket forward along its local up axis at 3 units per second while turning toward a
 * target, and explodes near it. A 6-second life gates steering and the reach check. Running out of
 * life, reaching the target or the just-win broadcast schedules the object's destruction. Reaching
 * the target spawns a boom at the target, plays a sound and calls the callback given to Init.
 * Without Init there is no target, so the rocket flies straight until its life ends.
 */
using System;
using GAF.Core;
using UnityEngine;

namespace Solitaire
{
    public class FXDeckSpaceRocket : MonoBehaviour
    {
        /// <summary>
        /// Seconds left to steer. At zero or below, the rocket is dead and only coasts until its
        /// scheduled destroy.
        /// </summary>
        float _life = 6;
        Transform _target;
        float _boomScale;
        bool _isReached;
        Action _onReach;

        void Awake()
        {
            GameBroadcast.OnJustWin += OnJustWin;
        }
        void OnDestroy()
        {
            GameBroadcast.OnJustWin -= OnJustWin;
        }

        public void Init(Transform target, float boomScale, Action onReach)
        {
            _target = target;
            _boomScale = boomScale;
            _onReach = onReach;
        }

        void Update()
        {
            UpdateLife();

            // Thrust does not depend on life, so an expired rocket keeps drifting straight ahead
            // for the 4 seconds before it is destroyed.
            if (!_isReached)
            {
                UpdateThrust();
            }

            if (_life > 0)
            { // alive
                UpdateAngle();
                UpdateReach();
            }
        }

        void UpdateLife()
        { // skip frames
            if (_life <= 0)
            {
                return;
            }

            _life -= Time.deltaTime;
            if (_life <= 0)
            { // new death
                // Only the frame on which life crosses zero schedules the destroy. The early
                // return stops later frames from scheduling it again.
                Destroy(gameObject, 4);
            }
        }
        void UpdateThrust()
        {
            float spd = 3 * Time.deltaTime;
            transform.Translate(new Vector3(0, spd, 0));
        }

        void UpdateAngle()
        {
            if (_target == null) { return; }

            var t = transform;
            float angleOld = t.eulerAngles.z;
            Vector2 dirOnGround = _target.position - t.position;
            float targetAngle = dirOnGround.EularAngleAsDeg() - 90;
            // A factor of 4 × deltaTime closes that fraction of the remaining angle each frame; at
            // 60 fps that is about 6.7%.
            float lerpT = Time.deltaTime * 4;
            float newAngle = Mathf.LerpAngle(angleOld, targetAngle, lerpT);
            t.SetAngle(newAngle);
        }
        void UpdateReach()
        {
            if (_target == null) { return; }

            // _target may removed
            if (_isReached) { return; }

            Vector2 pos = transform.position;
            Vector2 targetPos = _target.position;
            float distSqr = (pos - targetPos).sqrMagnitude;
            // Compares squared distance, so 0.2 means within about 0.45 units.
            if (distSqr < 0.2f)
            {
                _isReached = true;

                // Negative life stops steering. UpdateLife's early return then skips its 4s
                // destroy, leaving Boom's 0.2s destroy in effect.
                _life = -1; // trigger destroy
                Boom();

                _onReach.CheckAndCall(); // CALLBACK
            }
        }

        void Boom()
        {
            Destroy(gameObject, 0.2f);

            var deck = R.DeckCache.Load(DeckId.Space);
            var go = deck.InstantiateGAF("ani_15space-fx-boom_baked");
            var t = go.transform;
            // Parenting the boom to the rocket's parent lets it outlive the rocket's 0.2s destroy.
            t.SetParent(transform.parent, false); // stay @ Deck_Space_FX

            t.SetLocalScale(_boomScale);
            Vector3 pos = _target.position;
            // The boom's local z is one less than the rocket's local z.
            pos.z = transform.localPosition.z - 1;
            t.localPosition = pos;

            SoundPlayer.PlaySE(GameModSpace.SEPlanetExplosion, 0.5f);
        }

        void OnJustWin()
        {
            // The destroy is scheduled here because UpdateLife skips scheduling once life is
            // already negative.
            _life = -1; // trigger destroy
            Destroy(gameObject, 4);
        }
    }
}
