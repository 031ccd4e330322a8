/*
 * Holds the NewGame, Retry and Done widgets that ResultPanel binds to its three restart modes.
 */
using UnityEngine;

namespace Solitaire
{
    public class ResultPlayButtons : MonoBehaviour
    {
        [SerializeField] public UIWidget NewGame;
        [SerializeField] public UIWidget Retry;
        [SerializeField] public UIWidget Done;
    }
}
