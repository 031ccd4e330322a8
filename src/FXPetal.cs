/*
 * Simulates one falling petal each frame. While the petal is above the shared ground line, gravity
 * and a quadratic drag toward the shared wind act on it over several sub-steps. Below that line,
 * its velocity decays and its spin is eased back toward zero angle. Update checks ground contact
 * first, then updates velocity, then position, then the shadow, so the shadow follows the position
 * that was just moved. OnHitGround is raised once, and the object destroys itself when its local x
 * passes the shared limit.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public class FXPetal : MonoBehaviour
    {
        /// <summary>
        /// Each frame's velocity update is split into this many equal Euler steps. For example, a
        /// 0.03 s frame gives 0.002 s per step, which keeps the squared drag term from
        /// overshooting.
        /// </summary>
        const int _velocityIteration = 15;

        public Vector2 Velocity;
        public float AngularVelocity;

        public SpriteRenderer Shadow;

        public float Mass = 0.015f;
        public float Drag = 0.1f;

        /// <summary>
        /// FadeOut sets this flag, and from then on the shadow alpha is no longer recomputed, so
        /// the fade tween is not overwritten.
        /// </summary>
        bool _isNowFadeOut;
        /// <summary>
        /// This is never reset, so OnHitGround fires only on the first frame the petal is found
        /// below ground.
        /// </summary>
        bool _hasHitGround;

        public Action OnHitGround;

        /// <summary>
        /// Computes drag per axis as the coefficient times the signed square of (wind - velocity),
        /// which pushes velocity toward the wind. For example, with wind.x 1, velocity.x -1 and
        /// coefficient 0.1, the difference is 2 and the force is 0.4.
        /// </summary>
        static Vector2 CalDrag(Vector2 velocity, Vector2 wind, float dragCoef)
        {
            var diff = wind - velocity;
            var xComp = dragCoef * diff.x * Mathf.Abs(diff.x);
            var yComp = dragCoef * diff.y * Mathf.Abs(diff.y);

            return new Vector2(xComp, yComp);
        }

        void Update()
        {
            // Ground contact uses world y, while the destroy check below uses local x.
            var isOnGround = transform.position.y < FXPetalBalance.WorldGroundY;

            UpdateVelocityLikes(isOnGround);
            UpdatePositionLikes();
            UpdateShadow();

            if (!_hasHitGround)
            {
                if (isOnGround)
                {
                    _hasHitGround = true;
                    OnHitGround.CheckAndCall();
                }
            }

            if (Mathf.Abs(transform.localPosition.x) > FXPetalBalance.DestroyX)
                Destroy(gameObject);
        }

        void UpdateVelocityLikes(bool isOnGround)
        {
            var dt = Time.deltaTime;

            if (isOnGround)
            {
                // The Lerp factor scales with dt, so on the ground velocity shrinks toward zero by
                // about 5 times dt per frame.
                Velocity = Vector2.Lerp(Velocity, Vector2.zero, dt * 5.0f);

                // Angular velocity is pulled toward the negative of the current z angle, which
                // turns the petal back toward 0 degrees.
                AngularVelocity = Mathf.LerpAngle(AngularVelocity, -transform.localEulerAngles.z, dt / 2.0f);
            }
            else
            {
                // update velocity
                var internalDt = dt / _velocityIteration;

                for (var i = 0; i != _velocityIteration; ++i)
                {
                    var wind = FXPetalBalance.Wind;

                    var drag = CalDrag(Velocity, wind, Drag);
                    var xAccel = drag.x / Mass;
                    // Gravity acts only on y, and acceleration is force over mass, so a lighter
                    // petal follows the wind more closely.
                    var yAccel = FXPetalBalance.Gravity + drag.y / Mass;

                    Velocity.x += xAccel * internalDt;
                    Velocity.y += yAccel * internalDt;
                }

                Velocity = Velocity.LimitAbsolute(FXPetalBalance.VelocityMax);

                // update angular velocity
                AngularVelocity += Sample.HalfSigned(FXPetalBalance.AngularVelocityVariance);
            }
        }

        void UpdatePositionLikes()
        {
            var dt = Time.deltaTime;

            // Position advances with the velocity that was just updated, over the whole frame.
            transform.localPosition += (Vector3) (Velocity * dt);

            transform.AddLocalAngle(AngularVelocity * dt);
        }

        void UpdateShadow()
        {
            var posX = transform.position.x;

            Shadow.transform.SetPosX(posX);
            // The shadow sits 0.2 below the ground line at the petal's world x and is never
            // rotated.
            Shadow.transform.SetPosY(FXPetalBalance.WorldGroundY - .2f);
            Shadow.transform.SetAngle(0.0f);
            
            UpdateShadowAlpha();
        }

        void UpdateShadowAlpha()
        {
            if (_isNowFadeOut)
                return;

            float altitude = transform.position.y - FXPetalBalance.WorldGroundY;

            var alpha = 0.0f;

            // For example, altitude 1.6 gives (-0.4)²/0.64 = 0.25. At 1.2 the curve reaches 1, and
            // at altitude 0 the lowest branch gives 0.
            if (altitude > 2.0f)
            {
                alpha = 0.0f;
            }
            else if (altitude > 1.2f)
            {
                alpha = (altitude - 2.0f) * (altitude - 2.0f) / (0.8f * 0.8f);
            }
            else if (altitude > 1.0f)
            {
                alpha = 1.0f;
            }
            else
            {
                alpha = 1.0f - (altitude - 1.0f) * (altitude - 1.0f);
            }

            Shadow.SetAlpha(alpha);
        }

        public void FadeOut(float duration)
        {
            if (_isNowFadeOut)
                return;

            _isNowFadeOut = true;

            // Both the sprite and the shadow fade over the same duration. Destroying the object is
            // left to the caller.
            GetComponent<SpriteRenderer>().DOFade(0.0f, duration);
            Shadow.DOFade(0.0f, duration);
        }
    }
}
