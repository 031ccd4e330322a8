/*
 * Scrolls each background upward at its own random speed and wraps it down by 22 units once it
 * passes y 11.
 */
using UnityEngine;

namespace Solitaire
{
    public class FXDeckSpaceBG : MonoBehaviour
    {
        public Transform[] BGs;
        float[] _velocities;

        void Awake()
        {
            _velocities = new float[BGs.Length];
            for (int i = 0; i != _velocities.Length; ++i)
            {
                float vel = Random.Range(0.1f, 0.24f);
                _velocities[i] = vel;
            }
        }

        void Update()
        {
            float dt = Time.deltaTime;
            for (int i = 0; i != BGs.Length; ++i)
            {
                var tran = BGs[i];
                float vel = _velocities[i];
                float move = vel * dt;
                tran.MoveLocalPosY(move);

                float y = tran.localPosition.y;
                // With a 22 step each layer cycles through a 22-unit span: y 11.05 becomes -10.95.
                if(y > 11)
                {
                    tran.MoveLocalPosY(-22);
                }
            }
        }
    }
}
