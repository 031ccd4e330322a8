/*
 * Draws one code slot. Show maps digits 1 to 9 to sprite indices 0 to 8 and maps 0 to index 9,
 * while Hide clears the sprite. Init keeps only the first assets given.
 */
using UnityEngine;

namespace Solitaire.FriendsCode
{
	public class InputEnteredCode : MonoBehaviour
	{
		public UI2DSprite Letter;

		private Assets _assets;

		public void Init(Assets assets)
		{
			if (this._assets != null)
			{
				return;
			}
			this._assets = assets;
		}

		public void Show(int n)
		{
			if (n > 0)
			{
				n--;
			}
			else
			{
				n = 9;
			}
			this.Letter.sprite2D = this._assets.SpriteNumAToK[n];
		}

		public void Hide()
		{
			this.Letter.sprite2D = null;
		}
	}
}
