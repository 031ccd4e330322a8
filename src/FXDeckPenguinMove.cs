/*
 * Holds a move's start point and whether it heads right.
 */
namespace Solitaire {
using UnityEngine;
public struct FXDeckPenguinMove {
    public Vector2 Start;
    public bool DirRight;

    public FXDeckPenguinMove(Vector2 start, bool dirRight) {
        Start = start;
        DirRight = dirRight;
    }
}
}
