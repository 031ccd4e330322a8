/*
 * A singleton that fires DelayedCall handlers once on its next Update and schedules timed
 * callbacks through a DOTween helper.
 */
using System;
using DG.Tweening;

namespace Solitaire
{
    public class Runner : Singleton<Runner>
    {

        public event Action DelayedCall;

        void Update()
        {
            var delayedCall = DelayedCall;
            // Clearing before invoking pushes handlers added during the calls to the next frame.
            DelayedCall = null;
            delayedCall.CheckAndCall();
        }


        public void Delay(float delay, TweenCallback action)
        {
            DOTweenHelper.DOCallbackSlow(gameObject, delay, action);
        }
    }
}
