/*
 * While enabled, adds this component's instance id to the current game manager's touch block set
 * and removes it on disable. The manager found at enable time is kept, so the same one releases
 * the block.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solitaire
{
    public class GameTouchAutoBlock : MonoBehaviour
    {
        private GameManager _gm;

        private void OnEnable()
        {
            _gm = GameManager.Cur;
            if (_gm != null)
            {
                _gm.TouchEventManager.IsBlocked.Set(GetInstanceID());
            }
        }

        private void OnDisable()
        {
            if (_gm != null)
            {
                _gm.TouchEventManager.IsBlocked.Remove(GetInstanceID());
            }
        }
    }
}
