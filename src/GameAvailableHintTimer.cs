/*
 * A one-shot countdown that returns true 3 seconds after a reset, while hints are enabled.
 */
using UnityEngine;

namespace Solitaire
{
    public struct GameAvailableHintTimer
    {
        const float ShowInterval = 3f;

        float _showTimeLeft;

        public void ResetShowTime(GameManager gm)
        {
            _showTimeLeft = ShowInterval;
        }

        public bool Update(GameManager gm)
        {
            if (!UserSettings.IsHintEnabled)
            {
                ResetShowTime(gm);
                return false;
            }

            if (_showTimeLeft > 0f)
            {
                _showTimeLeft -= Time.deltaTime;
                // The timer does not reset here, so the time stays at or below zero and later
                // frames return false until ResetShowTime is called.
                if (_showTimeLeft <= 0f)
                    return true;
            }

            return false;
        }
    }
}
