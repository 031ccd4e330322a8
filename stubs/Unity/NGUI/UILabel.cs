// Stand-in for NGUI's UILabel (text widget; no font layout: all text counts as fitting).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Outline8,
	}

	public Color effectColor = Color.black;
	public Effect effectStyle = Effect.None;
	public int fontSize = 16;
	public int spacingX;
	public Font trueTypeFont;

	string _text = "";

	public string text
	{
		get { return _text; }
		set
		{
			_text = value ?? "";
			mChanged = true;
		}
	}

	public string processedText
	{
		get { return _text; }
	}

	public string extraText
	{
		get { return ""; }
	}

	public void ProcessText()
	{
	}

	public void AssumeNaturalSize()
	{
	}
}
