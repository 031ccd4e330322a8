/*
 * Static random helpers over UnityEngine.Random: coin flips, signed offsets, ranges and weighted
 * index picks.
 */
using UnityEngine;

namespace Solitaire
{
    public static class Sample
	{
		// ===================

		public static bool FlipACoin()
		{ return Random.value < 0.5f; }

		public static bool FlipACoin(float trueProb)
		{ return Random.value < trueProb; }

		/// <summary>
		/// Weights 1 and 3 give a 0.25 chance of true.
		/// </summary>
		public static bool FlipACoin(int trueWeight, int falseWeight)
		{ return Random.value < ( ( float )trueWeight / ( trueWeight + falseWeight ) ); }

		// ===================
		// numeric values

		public static uint Uint()
		{ return ( uint )Random.Range( int.MinValue, int.MaxValue ); }

		/// <summary>
		/// Returns a value between -value/2 and value/2.
		/// </summary>
		public static float HalfSigned( float value )
		{ return value * ( Random.value - 0.5f ); }

		public static Vector2 HalfSigned( Vector2 value )
		{ return new Vector2(HalfSigned(value.x), HalfSigned(value.y)); }

		public static Vector3 HalfSigned3( float value )
		{ return new Vector3( HalfSigned( value ), HalfSigned( value ), HalfSigned( value ) ); }

		public static float IntervalFrom( float from, float interval )
		{ return from + Random.value * interval; }

		public static Vector2 VectorInRectFromCenter( float centerX, float centerY, float halfWidth, float halfHeight )
		{
			// Float Random.Range includes both ends, so points can land on the rectangle's edge.
			float w = Random.Range( -halfWidth, halfWidth );
			float h = Random.Range( -halfHeight, halfHeight );
			return new Vector2( centerX + w, centerY + h );
		}

		public static float Deg()
		{ return Random.Range( 0.0f, 360.0f ); }

		// ===================

		public static int Weighted( params int[] choices )
		{
			int totalWeight = 0;
			foreach( int w in choices )
				totalWeight += w;

			// With weights 2, 5 and 3 the total is 10, and rnd 6 becomes 4, then -1 at index 1; so
			// each index wins with probability weight/total, and zero weights never win.
			int rnd = Random.Range( 0, totalWeight );
			for( int i = 0 /*result*/; i != choices.Length; ++i )
			{
				rnd -= choices[ i ];
				if( rnd < 0 )
					return i;
			}

			Debug.LogError( "should not reach here. return 0." );
			return 0;
		}

		// ===================
	}
}
