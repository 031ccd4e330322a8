/*
 * A ScriptableObject that holds the sprite array used to draw each entered code digit.
 */
using UnityEngine;

namespace Solitaire.FriendsCode
{
	public class Assets : ScriptableObject
	{
		public Sprite[] SpriteNumAToK;
	}
}
