/*
 * Counts down game time each frame and returns true once every 20 seconds while hints are enabled,
 * restarting itself each time it fires.
 */
using UnityEngine;

namespace Solitaire
{
    public struct GameAutoHintTimer
    {
        const float ShowInterval = 20f;

        float _showTimeLeft;

        public void ResetShowTime(GameManager gm)
        {
            _showTimeLeft = ShowInterval;
        }

        public bool Update(GameManager gm)
        {
            // With hints off the countdown stays full, so turning hints back on waits a whole
            // interval.
            if (!UserSettings.IsHintEnabled)
            {
                ResetShowTime(gm);
                return false;
            }

            if (_showTimeLeft > 0f)
            {
                _showTimeLeft -= Time.deltaTime;
                if (_showTimeLeft <= 0f)
                {
                    ResetShowTime(gm);
                    return true;
                }
            }

            return false;
        }
    }
}
