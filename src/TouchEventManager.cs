/*
 * Routes one pointer to one TouchEventHandler at a time. Each frame it reads the first touch, or
 * mouse button 0 when touch is unsupported, and converts it to world space. On press it picks the
 * hit handler with the lowest z, and only that handler gets move and end events until release or
 * ForceCancelTouch.
 */
using System;
using UnityEngine;


namespace Solitaire
{
	public class TouchEventManager : MonoBehaviour
	{
		/// <summary>
		/// While set, new presses find no handler; a touch that is already tracked keeps receiving
		/// events.
		/// </summary>
		public readonly SetFlag IsBlocked = new SetFlag();

		public Camera WorldCamera;
		public Action<TouchEventHandler> TouchBeganCallback;

		TouchEventHandler _trackingTouchHandler;

		readonly RaycastHit2D[] _hitsBuf = new RaycastHit2D[16];


		void Update()
		{
			if( WorldCamera == null ) return;

			if( Input.touchSupported )
				UpdateWhenTouchSupported();
			else
				UpdateWhenTouchNotSupported();
		}

		void UpdateWhenTouchSupported()
		{
			if( Input.touchCount == 0 ) return;

			var touch = Input.touches[0];
			var touchPos = WorldCamera.ScreenToWorldPoint( touch.position );
			switch( touch.phase ) {
			case TouchPhase.Began:	OnTouchBegan( touchPos );	break;
			case TouchPhase.Moved:	OnTouchMoved( touchPos );	break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:	OnTouchEnded( touchPos );	break;
			}
		}

		void UpdateWhenTouchNotSupported()
		{
			if( ! Input.mousePresent ) return;

			var mousePos = Input.mousePosition;
			var mouseWorldPos = WorldCamera.ScreenToWorldPoint( mousePos );
			// With the button held or not pressed at all, OnTouchMoved runs each frame and returns
			// early when nothing is tracked.
			if( Input.GetMouseButtonDown(0) )
				OnTouchBegan( mouseWorldPos );
			else if( Input.GetMouseButtonUp(0) )
				OnTouchEnded( mouseWorldPos );
			else
				OnTouchMoved( mouseWorldPos );
		}

		public void ForceCancelTouch()
		{
			if( _trackingTouchHandler == null ) return;

			// Cancel is used rather than OnTouchEnded, and the handler is dropped so later moves
			// and ends are ignored.
			_trackingTouchHandler.Cancel();
			_trackingTouchHandler = null;
		}

		void OnTouchBegan(Vector2 touchPos)
		{
			// A missed end event leaves a handler tracked; it is ended here so every began gets a
			// matching end.
			if( _trackingTouchHandler != null ) {
				Debug.LogWarning("There is already tracking touch handler, but OnTouchBegan is invoked again.");
				_trackingTouchHandler.OnTouchEnded( touchPos );
				_trackingTouchHandler = null;
			}

			if( (bool)IsBlocked ) return;

			int minOrder = Int32.MaxValue;
			int hitCount = Physics2D.RaycastNonAlloc( touchPos, Vector2.zero, _hitsBuf, 0f );
			for( int i=0; i!=hitCount; ++i ) {
				var hit = _hitsBuf[i];
				var touchEventHandler = hit.collider.gameObject.GetComponent<TouchEventHandler>();
				if( touchEventHandler == null || ! touchEventHandler.CanStartTouch() ) continue;

				int order = (int)touchEventHandler.transform.position.z;
				// The strict comparison keeps the first hit when z values truncate to the same
				// int, for example 1.2 and 1.8 both give 1.
				if( order < minOrder ) {
					minOrder = order;
					_trackingTouchHandler = touchEventHandler;
				}
			}

			_hitsBuf.Initialize();

			if( _trackingTouchHandler == null ) return;

			_trackingTouchHandler.OnTouchBegan( touchPos );
			TouchBeganCallback.CheckAndCall( _trackingTouchHandler );
		}

		void OnTouchMoved(Vector2 touchPos)
		{
			if( _trackingTouchHandler == null ) return;

			_trackingTouchHandler.OnTouchMoved( touchPos );
		}

		void OnTouchEnded(Vector2 touchPos)
		{
			if( _trackingTouchHandler == null ) return;

			_trackingTouchHandler.OnTouchEnded( touchPos );
			_trackingTouchHandler = null;
		}
	}

}
