// Stand-in for NGUI's UILabel (text widget; no font layout: all text counts as fitting).
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8,
    }

    public Color effectColor = Color.black;
    public Effect effectStyle = Effect.None;
    public int fontSize = 16;
    public int spacingX;
    public Font trueTypeFont;

    string _text = "";
    string _processedText;

    public string text
    {
        get { return _text; }
        set
        {
            _text = value ?? "";
            _processedText = null;
            mChanged = true;
        }
    }

    public string processedText
    {
        get
        {
            if (_processedText == null)
                ProcessText();
            return _processedText;
        }
    }

    public string extraText
    {
        get { return ""; }
    }

    public void ProcessText()
    {
        _processedText = _text;
    }

    public void AssumeNaturalSize()
    {
        ProcessText();
    }
}
