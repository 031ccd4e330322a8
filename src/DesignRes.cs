/*
 * Design resolution of 750 x 1334 pixels and the matching world size at 100 pixels per unit, plus
 * landscape sizes and halves.
 */
using UnityEngine;


namespace Solitaire
{
	public static class DesignRes
	{
		public const int PW = 750;
		public const int PH = 1334;

		public const float UW = 7.5f;
		public const float UH = 13.34f;

		public static readonly Vector2 Tall = new Vector2( UW, UH );
		public static readonly Vector2 TallHalf = Tall * 0.5f;
		public static readonly Vector2 Wide = new Vector2( UH, UW );
		public static readonly Vector2 WideHalf = Wide * 0.5f;
	}
}
