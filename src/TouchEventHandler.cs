/*
 * Base component for touchable objects; TouchEventManager filters with CanStartTouch, then sends
 * Began, Moved, Ended or Cancel.
 */
using UnityEngine;


namespace Solitaire
{
	public class TouchEventHandler : MonoBehaviour
	{
		public virtual bool CanStartTouch()	{ return true; }

		public virtual void OnTouchBegan(Vector2 touchPos)	{}
		public virtual void OnTouchMoved(Vector2 touchPos)	{}
		public virtual void OnTouchEnded(Vector2 touchPos)	{}

		public virtual void Cancel()						{}
	}
}
