/*
 * Fires an Animator trigger once Delay seconds of scaled time have passed, then disables itself so
 * Update stops.
 */
using UnityEngine;

namespace Solitaire
{
    public class DoAnimatorTrigger : MonoBehaviour
    {
        public Animator Target;
        public string Trigger;
        public float Delay;

        private void Update()
        {
            Delay -= Time.deltaTime;
            if (Delay < 0)
            {
                Execute();
                enabled = false;
            }
        }

        public void Execute()
        {
            // Execute does nothing while Delay is still positive.
            if (0 < Delay) return;
            Target.SetTrigger(Trigger);
        }
    }
}
