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

	public static bool IsComingSoon( this DeckId thiz )
	{
		return thiz == DeckId.Invalid;
	}

	public static string Serialize( this DeckId thiz )
	{
		switch ((uint)thiz) {
		case (uint)DeckId.Default:
			return "Default";
		case (uint)DeckId.Penguin:
			return "Penguin";
		case (uint)DeckId.Ocean:
			return "Ocean";
		case (uint)DeckId.Flower:
			return "Flower";
		case (uint)DeckId.HotDog:
			return "HotDog";
		case (uint)DeckId.Night:
			return "Night";
		case (uint)DeckId.Forest:
			return "Forest";
		case (uint)DeckId.Space:
			return "Space";
		case (uint)DeckId.Library:
			return "Library";
		case (uint)DeckId.SnowTown:
			return "SnowTown";
		case unchecked((uint)DeckId.Invalid):
			return "ComingSoon";
		default:
			Debug.LogError( "unhandled enum: " + thiz );
			return thiz.ToString();
		}
	}
	
	public static string SerializeLower( this DeckId thiz )
	{
		switch ((uint)thiz) {
		case (uint)DeckId.Default:
			return "default";
		case (uint)DeckId.Penguin:
			return "penguin";
		case (uint)DeckId.Ocean:
			return "ocean";
		case (uint)DeckId.Flower:
			return "flower";
		case (uint)DeckId.HotDog:
			return "hotdog";
		case (uint)DeckId.Night:
			return "night";
		case (uint)DeckId.Forest:
			return "forest";
		case (uint)DeckId.Space:
			return "space";
		case (uint)DeckId.Library:
			return "library";
		case (uint)DeckId.SnowTown:
			return "snowtown";
		case unchecked((uint)DeckId.Invalid):
			return "comingsoon";
		default:
			Debug.LogError( "unhandled enum: " + thiz );
			return thiz.ToString().ToLower();
		}
	}

	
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
