/*
 * Lets code run at most once per rendered frame, since Record returns true only on its first call
 * in a frame.
 */
using UnityEngine;

namespace Solitaire
{
    public struct UpdateFrame
    {
        /// <summary>
        /// Without this flag, the default _last of 0 would read as already recorded whenever
        /// frameCount is 0.
        /// </summary>
        bool _hasRecorded;
        int  _last;

        public bool Now
        {
            get { return _hasRecorded && _last == Time.frameCount; }
        }

        public bool Record()
        {
            if (Now)
            {
                return false;
            }
            else
            {
                _hasRecorded = true;
                _last = Time.frameCount;

                return true;
            }
        }
    }
}
