/*
 * Parses hex RGB strings into Unity colours and applies theme colours to widgets and a camera
 * background.
 */
using UnityEngine;

namespace Solitaire
{
public static class DeckThemeHelper
{
	/// <summary>
	/// Expects a digit or a lower-case letter, so "9" gives 9 and "c" gives 12.
	/// </summary>
	public static int ParseHex( char c )
	{
		if ( c < 'a' ) return c - '0';
		else           return 10 + ( c - 'a' );
	}

	
	public static void ParseRGBString( string s, ref Color c )
	{
		if ( s.Length == 6 ) {
			ParseFullRGBString( s, ref c );
		} else {
			ParseTrimmedRGBString( s, ref c );
		}
	}
	
	static void ParseFullRGBString( string s, ref Color c )
	{
		int r1 = ParseHex( s[0] );
		int r2 = ParseHex( s[1] );
		int g1 = ParseHex( s[2] );
		int g2 = ParseHex( s[3] );
		int b1 = ParseHex( s[4] );
		int b2 = ParseHex( s[5] );

		// Each pair forms one byte: "1a" gives 1 << 4 | 10 = 26, and 26 / 255 is about 0.10. Alpha
		// is left unchanged.
		c.r = (r1 << 4 | r2) / 255.0f;
		c.g = (g1 << 4 | g2) / 255.0f;
		c.b = (b1 << 4 | b2) / 255.0f;
	}
	

	/// <summary>
	/// Right-aligns the digits as if leading zeros were dropped, so "ff" fills only blue with 255.
	/// In a string longer than six, the leading extra digits fall outside 0..5 and are skipped, and
	/// an empty string yields black.
	/// </summary>
	static void ParseTrimmedRGBString( string s, ref Color c )
	{
		int r1 = 0;
		int g1 = 0;
		int b1 = 0;

		int sLen = s.Length;

		for ( int i = 0; i != sLen; ++i )
		{
			int fourBits = ParseHex( s[i] );
			int index = i + 6 - sLen;

			switch ( index )
			{
			case 0: r1 |= fourBits << 4;
				break;
			case 1: r1 |= fourBits;
				break;
			case 2: g1 |= fourBits << 4;
				break;
			case 3: g1 |= fourBits;
				break;
			case 4: b1 |= fourBits << 4;
				break;
			case 5: b1 |= fourBits;
				break;
			default:
				continue;
			}
		}

		c.r = r1 / 255.0f;
		c.g = g1 / 255.0f;
		c.b = b1 / 255.0f;
	}
		

	public static void Apply( this DeckTheme thiz, UIWidget widget, ColorTag tag )
	{
		if ( widget == null ) { return; }
		widget.color = thiz.Get(tag);
	}

	public static void Apply( this DeckTheme thiz, UIWidget widget, int idx )
	{
		if ( widget == null ) { return; }
		widget.color = thiz.Get(idx);
	}

	public static void Apply( this DeckTheme thiz, Camera cam )
	{
		cam.backgroundColor = thiz.Get( ColorTag.GameBG );
	}
}

}
