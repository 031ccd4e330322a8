/*
 * Calls GM.DrawOrRecycle when a touch is released inside the box collider; the collider's own z is
 * used, so only x and y decide containment.
 */
using UnityEngine;

namespace Solitaire
{
    public class DrawBoxTouchHandler : TouchEventHandler
    {
        public GameManager GM;
        public BoxCollider2D Collider;

        public override void OnTouchEnded(Vector2 touchPos)
        {
            var pos = touchPos.To3(Collider.transform.position.z);
            if (Collider.bounds.Contains(pos))
            {
                GM.DrawOrRecycle();
            }
        }
    }
}
