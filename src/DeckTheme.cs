/*
 * Holds one deck's 13-colour palette, parsed from a CSV row of hex RGB strings with optional alpha
 * percentages, and serves colours by 1-based index or by ColorTag.
 */
using UnityEngine;

namespace Solitaire
{
public class DeckTheme
{
	/// <summary>
	/// Column order of the theme CSV; only C5, C12 and C13 have alpha columns.
	/// </summary>
	public enum Col
	{
		DeckId,
		C1,
		C2,
		C3,
		C4,
		C5,
		C5_ALPHA,
		C6,
		C7,
		C8,
		C9,
		C10,
		C11,
		C12,
		C12_ALPHA,
		C13,
		C13_ALPHA,
	}
		
	const uint _paletteSize = 13;
	Color[] _palette = new Color [ _paletteSize ];

	/// <summary>
	/// Leaves every palette entry at the default Color.
	/// </summary>
	public DeckTheme()
	{
	}
	
	public DeckTheme( CSVRow row )
	{
		Set( 0,  row.Get( Col.C1 )                                        );
		Set( 1,  row.Get( Col.C2 )                                        );
		Set( 2,  row.Get( Col.C3 )                                        );
		Set( 3,  row.Get( Col.C4 )                                        );
		Set( 4,  row.Get( Col.C5 ),  row.GetInt( Col.C5_ALPHA  )          );
		Set( 5,  row.Get( Col.C6 )                                        );
		Set( 6,  row.Get( Col.C7 )                                        );
		Set( 7,  row.Get( Col.C8 )                                        );
		Set( 8,  row.Get( Col.C9 )                                        );
		Set( 9,  row.Get( Col.C10 )                                       );
		Set( 10, row.Get( Col.C11 )                                       );
		Set( 11, row.Get( Col.C12 ), row.GetInt( Col.C12_ALPHA )          );
		Set( 12, row.Get( Col.C13 ), row.GetInt( Col.C13_ALPHA )          );
	}
	
	/// <summary>
	/// Alpha is a percentage: 50 gives 0.5, and the default of 100 keeps the colour opaque.
	/// </summary>
	void Set( int i, string rgbString, int alpha = 100 )
	{
		DeckThemeHelper.ParseRGBString( rgbString, ref _palette[i] );
		_palette[i].a = alpha / 100.0f;
	}

	/// <summary>
	/// The index is 1-based: Get(1) returns the C1 colour stored in _palette[0], and 13 is the
	/// highest valid index.
	/// </summary>
	public Color32 Get( int idx )
	{
		return _palette[idx - 1];
	} 

	public Color32 Get( ColorTag colorTag )
	{
		return Get( ColorTagToThemeIdx.Map(colorTag) ); 
	}
}

}
