/*
 * Registers a back-key handler while enabled that destroys this GameObject. Destruction disables
 * the component, which erases the handler.
 */
using UnityEngine;

namespace Solitaire
{
    public class BackKeyToDestroy : MonoBehaviour
    {
        private void OnEnable()
        {
            BackKeyBinder.Push(this, Close);
        }

        private void OnDisable()
        {
            BackKeyBinder.Erase(this);
        }

        private void Close()
        {
            Destroy(gameObject);
        }
    }
}
