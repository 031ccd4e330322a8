/*
 * Holds the Next and Gasha widgets that ResultContent and ResultPanel attach click handlers to.
 */
using UnityEngine;

namespace Solitaire
{
    public class ResultNextButtons : MonoBehaviour
    {
        [SerializeField] public UIWidget Next;
        [SerializeField] public UIWidget Gasha;
    }
}
