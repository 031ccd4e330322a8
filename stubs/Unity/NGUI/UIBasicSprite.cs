// Stand-in for NGUI's UIBasicSprite (fill amount and flip of a sprite widget).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
	}

	float _fillAmount = 1f;
	Flip _flip = Flip.Nothing;

	public float fillAmount
	{
		get { return _fillAmount; }
		set
		{
			_fillAmount = Mathf.Clamp01(value);
			mChanged = true;
		}
	}

	public Flip flip
	{
		get { return _flip; }
		set
		{
			_flip = value;
			mChanged = true;
		}
	}
}
