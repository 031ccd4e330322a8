/*
 * Counts scaled frame time down from a set amount, without clamping the frame delta.
 */
using UnityEngine;

namespace Solitaire
{
    public struct Timer
    {
        float _timeLeft;

        public Timer(float timeLeft)
        {
            _timeLeft = timeLeft;
        }

        public void Reset(float timeLeft)
        {
            _timeLeft = timeLeft;
        }

        public void Stop()
        {
            _timeLeft = -1;
        }

        //タイマーが起動し、TimeLeftが0になる最初のフレームのみ
        //trueを返す特殊仕様...
        public bool Update()
        {
            if (_timeLeft <= 0)
            {
                return false;
            }

            // With Reset(1) and 0.6 s frames, Update returns false, then true, then false from
            // then on.
            _timeLeft -= Time.deltaTime;
            return _timeLeft <= 0;
        }
    }
}
