/*
 * Lets a tap skip the ceremony. The click only sets a toggle, and the next LateUpdate in which
 * Off() returns true asks the CeremonyManager to skip.
 */
using UnityEngine;

namespace Solitaire
{
    public class TapToSkipCeremony : MonoBehaviour
    {
        public UIWidget TapArea;

        bool _hasSkipCeremony;
        Toggle _skipCeremonyOnNextUpdate;

        void Start()
        {
            NGUIHelper.AddOnClick(TapArea, OnClickTapArea);
        }

        void LateUpdate()
        {
            if (_skipCeremonyOnNextUpdate.Off())
            {
                SkipCeremonyAndDestroy();
            }
        }

        void OnClickTapArea()
        {
            _skipCeremonyOnNextUpdate.On();
        }

        /// <summary>
        /// Destroys itself only once a skip succeeds. If there is no GameManager or the skip is
        /// refused, it stays and waits for another tap.
        /// </summary>
        void SkipCeremonyAndDestroy()
        {
            if (_hasSkipCeremony)
            {
                return;
            }
            GameManager gm = GameManager.Cur;
            if (gm == null)
            {
                return;
            }
            if (!gm.CeremonyManager.TrySkip())
            {
                return;
            }
            _hasSkipCeremony = true;
            Destroy(gameObject);
        }
    }
}
