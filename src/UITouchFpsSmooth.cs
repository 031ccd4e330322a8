/*
 * Keeps FPS smoothing on while mouse button 0 is held and turns it off one second after release,
 * or at once when the component is disabled or destroyed.
 */
using UnityEngine;


namespace Solitaire
{
	public class UITouchFpsSmooth : MonoBehaviour
	{
		const float _offDelay = 1f;

		FpsSmooth _fpsSmooth;

		float _offDelayLeft;


		bool ShouldOnSmooth()
		{
			return Input.GetMouseButton( 0 );
		}

		void Update()
		{
			if( ShouldOnSmooth() ) {
				_fpsSmooth.On();
				_offDelayLeft = _offDelay;
			} else if( _offDelayLeft > 0f ) {
				_offDelayLeft -= RealTime.deltaTime;
				if( _offDelayLeft <= 0f ) TurnOffSmooth();
			}
		}

		void OnDisable()
		{
			TurnOffSmooth();
		}

		void OnDestroy()
		{
			TurnOffSmooth();
		}

		void TurnOffSmooth()
		{
			_offDelayLeft = 0f;
			_fpsSmooth.Off();
		}
	}
}
