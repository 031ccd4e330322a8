// Stand-in for NGUI's UI2DSpriteAnimation (steps a UI2DSprite through frames at a frame rate).
using UnityEngine;

public class UI2DSpriteAnimation : MonoBehaviour
{
	public int framerate = 20;
	public bool loop = true;
	public Sprite[] frames;

	UI2DSprite _sprite;
	int _index;
	float _delta;
	bool _active = true;

	public void Play()
	{
		_active = true;
		enabled = true;
		_index = 0;
		_delta = 0f;
		UpdateSprite();
	}

	void Start()
	{
		Play();
	}

	void Update()
	{
		if (!_active || frames == null || frames.Length < 2 || framerate <= 0)
			return;
		_delta += RealTime.deltaTime;
		float rate = 1f / framerate;
		while (_delta >= rate)
		{
			_delta -= rate;
			if (++_index >= frames.Length)
			{
				if (!loop)
				{
					_index = frames.Length - 1;
					_active = false;
					break;
				}
				_index = 0;
			}
		}
		UpdateSprite();
	}

	void UpdateSprite()
	{
		if (_sprite == null)
			_sprite = GetComponent<UI2DSprite>();
		if (_sprite != null && frames != null && frames.Length > 0)
			_sprite.sprite2D = frames[_index];
	}
}
