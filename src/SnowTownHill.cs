/*
 * Holds the hill's Root and Bridge objects for GameModSnowTown to place effects on.
 */
using UnityEngine;

namespace Solitaire
{
    public class SnowTownHill : MonoBehaviour
    {
        public GameObject Root; // 時間とともに漂う幻想的なやつはこっちの子
        public GameObject Bridge;
    }
}
