/*
 * Destroys Target after Delay seconds. This happens from Start when ExecuteOnStart is set, or
 * whenever Execute is called, and Unity schedules the removal.
 */
using UnityEngine;

namespace Solitaire
{
    public class DoDestroy : MonoBehaviour
    {
        public GameObject Target;
        public bool ExecuteOnStart;
        public float Delay;

        public void Start()
        {
            if (ExecuteOnStart)
            {
                Execute();
            }
        }

        public void Execute()
        {
            UnityEngine.Object.Destroy(Target, Delay);
        }
    }
}
