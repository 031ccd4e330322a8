/*
 * Paged tutorial popup in which each PictureSprites entry is one page, with text from keys
 * tutorial_desc_1, tutorial_desc_2 and so on. Show rejects out-of-range or repeated indexes. It
 * hides the left button on the first page and the right button on the last.
 */
using UnityEngine;

namespace Solitaire
{
	public class TutorialPopup : MonoBehaviour
	{
		public UI2DSprite Picture;
		public UILabel Text;
		public UILabel Page;
		public UIWidget RightButton;
		public UIWidget LeftButton;
		public UIWidget CloseButton;

		public Sprite[] PictureSprites;

		// state
		private int _curPageIdx = -1;

		public static TutorialPopup Open()
		{
			var root = UIRoot.cur.transform;
			var tut = R.UI.InstantiateTutorialPopup();
			tut.transform.SetParent(root, false);
			return tut;
		}

		void Start()
		{
			Show(0);

			NGUIHelper.SetOnClick(RightButton, NextPage);
			NGUIHelper.SetOnClick(LeftButton, PrevPage);
			NGUIHelper.SetOnClick(CloseButton, Close);
		}

		void Show(int pageIdx)
		{
			int maxPage = PictureSprites.Length;

			if (pageIdx < 0 || pageIdx >= maxPage)
			{
				Debug.LogError("page out of index: " + pageIdx);
				return;
			}

			if (_curPageIdx == pageIdx)
			{
				Debug.LogError("show same page, ignore.");
				return;
			}

			_curPageIdx = pageIdx;
			Picture.sprite2D = PictureSprites[_curPageIdx];
			var key = "tutorial_desc_" + (_curPageIdx + 1);
			Text.text = GameText.Get(key);
			// With 3 sprites, index 2 shows "3/3" and hides the right button.
			Page.text = (_curPageIdx + 1) + "/" + maxPage;

			LeftButton.SetGOActive(_curPageIdx != 0);
			RightButton.SetGOActive(_curPageIdx < maxPage - 1);
		}

		void NextPage()
		{
			Show(_curPageIdx + 1);
		}

		void PrevPage()
		{
			Show(_curPageIdx - 1);
		}

		void Close()
		{
			Destroy(gameObject);
		}
	}
}
