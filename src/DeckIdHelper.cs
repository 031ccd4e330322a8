/*
 * Extension helpers for DeckId: validity checks and mapping to and from the string names used as
 * keys for deck texts and purchase payloads.
 */
using UnityEngine;

namespace Solitaire
{
public static class DeckIdHelper
{
	public static bool IsValid( this DeckId thiz )
	{
		return thiz != DeckId.Invalid;
	}

	public static bool IsInvalid( this DeckId thiz )
	{
		return thiz == DeckId.Invalid;
	}

	/// <summary>
	/// Same test as IsInvalid, and Invalid is also the value that serializes as ComingSoon.
	/// </summary>
	public static bool IsComingSoon( this DeckId thiz )
	{
		return thiz == DeckId.Invalid;
	}

	/// <summary>
	/// Names are PascalCase, for example HotDog gives "HotDog". An enum value without a case logs
	/// an error and falls back to ToString.
	/// </summary>
	public static string Serialize( this DeckId thiz )
	{
		switch (thiz) {
		case DeckId.Default:
			return "Default";
		case DeckId.Penguin:
			return "Penguin";
		case DeckId.Ocean:
			return "Ocean";
		case DeckId.Flower:
			return "Flower";
		case DeckId.HotDog:
			return "HotDog";
		case DeckId.Night:
			return "Night";
		case DeckId.Forest:
			return "Forest";
		case DeckId.Space:
			return "Space";
		case DeckId.Library:
			return "Library";
		case DeckId.SnowTown:
			return "SnowTown";
		case DeckId.Invalid:
			return "ComingSoon";
		default:
			Debug.LogError( "unhandled enum: " + thiz );
			return thiz.ToString();
		}
	}
	
	/// <summary>
	/// Same mapping in lower case with no separators, for example SnowTown gives "snowtown".
	/// </summary>
	public static string SerializeLower( this DeckId thiz )
	{
		switch (thiz) {
		case DeckId.Default:
			return "default";
		case DeckId.Penguin:
			return "penguin";
		case DeckId.Ocean:
			return "ocean";
		case DeckId.Flower:
			return "flower";
		case DeckId.HotDog:
			return "hotdog";
		case DeckId.Night:
			return "night";
		case DeckId.Forest:
			return "forest";
		case DeckId.Space:
			return "space";
		case DeckId.Library:
			return "library";
		case DeckId.SnowTown:
			return "snowtown";
		case DeckId.Invalid:
			return "comingsoon";
		default:
			Debug.LogError( "unhandled enum: " + thiz );
			return thiz.ToString().ToLower();
		}
	}

	
	/// <summary>
	/// Case-sensitive, and it accepts only Serialize's names except "ComingSoon". That string,
	/// lower-case names, null and anything else log an error and yield Invalid.
	/// </summary>
	public static DeckId Parse( string str )
	{
		if ( str != null )
		{
			switch ( str )
			{
			case "Default":
				return DeckId.Default;
			case "Penguin":
				return DeckId.Penguin;
			case "Ocean":
				return DeckId.Ocean;
			case "Flower":
				return DeckId.Flower;
			case "HotDog":
				return DeckId.HotDog;
			case "Night":
				return DeckId.Night;
			case "Forest":
				return DeckId.Forest;
			case "Space":
				return DeckId.Space;
			case "Library":
				return DeckId.Library;
			case "SnowTown":
				return DeckId.SnowTown;
			}
		}

		Debug.LogError( "unhandled str: " + str );
		return DeckId.Invalid;
	}
}

}
