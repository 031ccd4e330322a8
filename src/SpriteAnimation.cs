/*
 * Steps a SpriteRenderer through a sprite array at a fixed frame rate, using the component's
 * enabled flag as the play state so Update runs only while playing. Play, Goto and Start set the
 * shown frame and reset the frame countdown. Update advances at most one frame per call; at the
 * end it loops, or stops and optionally deactivates the object.
 */
using UnityEngine;

namespace Solitaire
{
	[AddComponentMenu("Scripts/Solitaire/Sprite Animation (SpriteRenderer)")]
	public class SpriteAnimation : MonoBehaviour
	{
		[SerializeField] SpriteRenderer _renderer;

		public bool IgnoreTimeScale;
		
		public bool Loop;
		
		public bool DeactivateGOAfterPlay;

		[SerializeField] Sprite[] _frames;

		float _updateLeft;

		// ===================

		public int FrameIndex { get; private set; }
		public int FrameCount { get { return _frames == null ? 0 : _frames.Length; } }

		[SerializeField] int _frameRate = 10;

		public bool IsPlaying { get { return enabled; } }

		public float FrameTime { get { return 1f / _frameRate; } }

		public int Fps
		{
			get { return _frameRate; }
			set { _frameRate = value; }
		}
		
		/// <summary>
		/// At 10 fps with 12 frames this is 1.2 seconds.
		/// </summary>
		public float EstimatedDuration { get { return _frames.Length * FrameTime; } }

		public bool PlayOnStart = true;

		// ===================

		public void Play( int startIndex )
		{
			if (IsPlaying) return;
			ForcePlay(startIndex);
		}

		void ForcePlay( int startIndex )
		{
			if( _frames.Length == 0 )
			{
				Stop();
				return;
			}

			enabled = true;

			FrameIndex = startIndex;
			_renderer.sprite = _frames[ startIndex ];
			_updateLeft = FrameTime;
		}

		public void Stop()
		{ enabled = false; }

		public void Goto( int frameIndex )
		{
			if( _frames.Empty() )
			{
				Debug.LogError( "frames empty" );
				return;
			}

			FrameIndex = frameIndex.ClampIndex( FrameCount );
			_renderer.sprite = _frames[ FrameIndex ];
			_updateLeft = FrameTime;
		}

		public void GotoRepeat( int frameIndex )
		{
			if( FrameCount == 0 )
				return;

			// Wraps by remainder, so index 12 on 10 frames goes to frame 2.
			Goto( frameIndex % FrameCount );
		}

		void Start()
		{
			if( PlayOnStart ) { ForcePlay( 0 ); }
			else { Stop(); }
		}

		void Update()
		{
			if( _frames.Length == 0 || _frameRate == 0 )
			{
				Stop();
				return;
			}

			float ft = FrameTime;
			float dt = IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			// Capping the delta at one frame time means a long frame advances only one sprite.
			if( dt > ft ) { dt = ft; }
			_updateLeft -= dt;
			
			if( _updateLeft > 0 )
				return;

			// overflowが無いとみてOK、増やすか判定にしてもいい
			_updateLeft += ft;

			// After a non-looping finish, FrameIndex is left equal to FrameCount.
			if( ++FrameIndex < _frames.Length )
			{
				_renderer.sprite = _frames[ FrameIndex ];
			}
			else
			{
				if( Loop )
				{
					FrameIndex = 0;
					_renderer.sprite = _frames[ FrameIndex ];
				}
				else
				{
					if( DeactivateGOAfterPlay )
					{ gameObject.SetActive( false ); }

					Stop();
				}
			}
		}
	}
}
