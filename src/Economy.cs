/*
 * Economy tuning is loaded from a CSV resource into static properties, together with a Gaussian
 * sampler clamped to a range that holds the random bonus time and amount settings. The static
 * constructor loads the table when Economy is first touched, so the empty Setup only forces that
 * load early. Each row is a key and a value. Composite keys are parsed specially, any other
 * integer value goes to SetIntKeyValue, and the rest are logged.
 */
using System;

using UnityEngine;


namespace Solitaire
{
	public struct MinMaxApproximatedGaussianDist
	{
		/// <summary>
		/// Number of Gaussian draws tried before falling back to a uniform pick.
		/// </summary>
		const int _sampleLimit = 5;

		/// <summary>
		/// Shared by every instance of the struct.
		/// </summary>
		static ApproximatedGaussianRandom _rand = new ApproximatedGaussianRandom();

		public readonly float Avg;
		public readonly float Var;
		public readonly float Min;
		public readonly float Max;


		public MinMaxApproximatedGaussianDist( float avg, float var, float min, float max )
		{
			Avg = avg;
			Var = var;
			Min = min;
			Max = max;
		}

		/// <summary>
		/// Expects "avg,var,min,max"; fewer than four comma-separated parts throw an index
		/// exception.
		/// </summary>
		public MinMaxApproximatedGaussianDist( string raw )
		{
			var splited = raw.Split( new char[]{','} );
			Avg = ParseHelper.ParseFloat( splited[0] );
			Var = ParseHelper.ParseFloat( splited[1] );
			Min = ParseHelper.ParseFloat( splited[2] );
			Max = ParseHelper.ParseFloat( splited[3] );
		}

		public float Next()
		{
			return NextLimited( _sampleLimit );
		}

		/// <summary>
		/// The recursion counts down. With limit 5 it makes up to five Gaussian draws and returns
		/// the first one inside [Min, Max]; if all five miss, it returns a uniform value in that
		/// range.
		/// </summary>
		float NextLimited( int limit )
		{
			if( limit <= 0 ) return UnityEngine.Random.Range( Min, Max );

			var v = (float)_rand.Next( Avg, Var );
			if( v >= Min && v <= Max ) return v;
			return NextLimited( limit - 1 );
		}
	}

	public static class Economy
	{
		public const Money InitialMoney = (Money)(50 * 2);
		public const Money EarnByShareGallery = (Money)(50 * 2);

		public const int DeckGashaPerBuyWithCash = 10;


		static int[] _dailyBonusMultiplier = new int[0];


		static Economy()
		{
			Load();
		}

		public static void Setup()
		{
		}

		public static void Load()
		{
			var csv = R.DB.LoadEconomy();
			foreach( CSVRow row in csv ) {
				SetKeyValue( row[0], row[1] );
			}
		}

		static void SetKeyValue( string key, string value )
		{
			switch( key ) {
			case "DailyBonusMultiplier": {
				var splited = value.Split( new char[]{','} );
				// A comma list of integers; int.Parse throws on a non-integer entry, and the array
				// length becomes DailyBonusCount.
				_dailyBonusMultiplier = splited.Convert<string, int>( int.Parse ).ToArraySlow();
				break;
			}
			case "RandomBonusTimeDist":	RandomBonusTimeDist = new MinMaxApproximatedGaussianDist( value ); break;
			case "RandomBonusAmountDist":	RandomBonusAmountDist = new MinMaxApproximatedGaussianDist( value ); break;
			default: {
				var intValue = ParseHelper.TryParseInt( value );
				if( intValue.HasValue ) {
					SetIntKeyValue( key, intValue.Value );

				} else {
					// A non-integer value for an unknown key logs an error, while an integer value
					// for an unknown key only logs a warning below.
					Debug.LogError("unhandled key: " + key);
				}
			}
			break;
			}
		}

		static void SetIntKeyValue( string key, int value )
		{
			switch( key ) {
			case "EarnBase":					EarnBase					= (Money)value;		break;
			case "ThreeCardBonus":				ThreeCardBonus				= (Money)value;		break;
			case "EarnByShare":					EarnByShare					= (Money)value;		break;
			case "PriceOfDeckGasha":			PriceOfDeckGasha			= (Money)value;		break;
			// Percentages in the table become fractions, for example 25 becomes 0.25.
			case "DeckGashaDeckMod":			DeckGashaDeckMod			= value * 0.01f;	break;
			case "DeckGashaNewProbBase":		DeckGashaNewProbBase		= value * 0.01f;	break;
			case "DeckGashaNewProbInc":			DeckGashaNewProbInc			= value * 0.01f;	break;
			case "PriceOfGalleryPuzzle":		PriceOfGalleryPuzzle		= (Money)value; break;
			default:
				Debug.LogWarning("unhandled key: " + key);
				break;
			}
		}


		public static Money EarnBase					{ get; private set; }
		public static Money ThreeCardBonus				{ get; private set; }
		public static Money EarnByShare					{ get; private set; }
		public static Money PriceOfDeckGasha			{ get; private set; }
		public static float DeckGashaDeckMod			{ get; private set; }
		public static float DeckGashaNewProbBase		{ get; private set; }
		public static float DeckGashaNewProbInc			{ get; private set; }

		public static MinMaxApproximatedGaussianDist RandomBonusTimeDist { get; private set; }
		public static MinMaxApproximatedGaussianDist RandomBonusAmountDist { get; private set; }


		/// <summary>
		/// Zero if the table has no DailyBonusMultiplier row.
		/// </summary>
		public static int DailyBonusCount { get { return _dailyBonusMultiplier.Length; } }

		/// <summary>
		/// todayRequest must be from 0 to DailyBonusCount - 1, since it is used directly as an
		/// array index.
		/// </summary>
		public static int GetDailyBonusMultiplier( int todayRequest ) { return _dailyBonusMultiplier[todayRequest]; }


		public static Money PriceOfGalleryPuzzle		{ get; private set; }
	}
}
