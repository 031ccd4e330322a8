// Stand-in for NGUI's UI2DSprite (a widget showing a UnityEngine.Sprite).
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
	Sprite _sprite;

	public Sprite sprite2D
	{
		get { return _sprite; }
		set
		{
			_sprite = value;
			mChanged = true;
		}
	}
}
