/*
 * Shows an item title, a story picture and the deck's story text paged across several labels.
 * ProcessText splits the story by letting each label wrap the remaining text and treating the
 * label's overflow as the rest. SetContents fills the labels for the current page with a fade-out
 * and fade-in, and OnClickNext moves to the next page, wrapping back to page 1 after the last one.
 * Init runs only once; it hooks the close button to the parent DeckStoryPopup and hooks the next
 * button and every content label to paging.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
	public class DeckStoryContainer : MonoBehaviour
	{
		public UILabel Title;
		public UI2DSprite Picture;
		public UILabel[] Contents;

		public UIWidget CloseButton;

		public UILabel PageNum;
		public UIWidget NextButton;
		public UIWidget NextIcon;

		private UIWidget _widget;
		/// <summary>
		/// Page numbers start at 1.
		/// </summary>
		private int _curPageNum = 1;
		private int _lastPageNum = 1;
		private bool _initialized;
		private string[] _textSplits;

		private void StartTween()
		{
			DOTweenCustom.Bounce(_widget, 0.2f, 0.3f, 1.05f);
		}

		private void Init()
		{
			if (_initialized)
			{
				return;
			}
			_widget = this.FindWidget();
			DeckStoryPopup deckStoryPopup = NGUITools.FindInParents<DeckStoryPopup>(base.gameObject);
			CloseButton.SetOnClick(deckStoryPopup.Close);
			// The next icon bobs 8 units down and back, forever.
			NextIcon.transform.DOLocalMoveY(-8f, 0.6f, false).SetRelativeYoyoForever().SetEaseLinear();
			NextButton.SetGOActive(false);
			NextButton.SetOnClick(OnClickNext);
			UILabel[] contents = Contents;
			for (int i = 0; i < contents.Length; i++)
			{
				UILabel label = contents[i];
				label.SetOnClick(OnClickNext);
			}
			_initialized = true;
		}

		private void OnClickNext()
		{
			// Paging wraps around: with 3 pages, clicking on page 3 returns to page 1.
			if (_curPageNum + 1 <= _lastPageNum)
			{
				_curPageNum++;
			}
			else
			{
				_curPageNum = 1;
			}
			this.SetContents();
			this.SetPageNum();
		}

		private void SetContents()
		{
			int i;
			for (i = 0; i < Contents.Length; i++)
			{
				Contents[i].DOFadeOut(0.2f);
			}
			i = 0;
			while (i < Contents.Length)
			{
				// Each page holds one split per label. With 2 labels, page 2 shows splits 2 and 3,
				// and any slot past the end of the splits is left empty.
				int textIndex = (_curPageNum - 1) * Contents.Length + i;
				if (textIndex < _textSplits.Length)
				{
					Contents[i].text = _textSplits[textIndex];
				}
				else
				{
					Contents[i].text = string.Empty;
				}
				// The delay matches the fade-out time, so the fade-in starts as the fade-out ends.
				Contents[i].DOFadeIn(0.2f).SetDelay(0.2f);
				i++;
			}
		}

		private string GetLastWord(string str)
		{
			// The result is the text after the last space or newline. With no separator, -1+1
			// gives 0, so the whole string is returned.
			return str.Substring(str.LastIndexOfAny(new char[]
			{
				' ',
				'\n'
			}) + 1);
		}

		private void ProcessText(string origText)
		{
			this._curPageNum = 1;
			this._lastPageNum = 0;
			string restText = origText.Trim();
			List<string> splits = new List<string>();
			if (!restText.IsEmpty())
			{
				while (restText.Length > 0)
				{
					UILabel[] contents = Contents;
					for (int i = 0; i < contents.Length; i++)
					{
						UILabel uiLabel = contents[i];
						// The label wraps the text: processedText is the part that fits and
						// extraText is the overflow.
						uiLabel.text = restText;
						string processedText = uiLabel.processedText;
						string extraText = uiLabel.extraText;
						if (extraText.IsEmpty())
						{
							splits.Add(processedText);
							restText = string.Empty;
						}
						else
						{
							string lastWord = this.GetLastWord(processedText);
							// Except in Japanese, a last word shorter than 10 characters is moved
							// from the end of this chunk to the front of the remainder.
							if (lastWord.Length < 10 && MyLang.Get() != SystemLanguage.Japanese)
							{
								splits.Add(processedText.Substring(0, processedText.Length - lastWord.Length));
								restText = (lastWord + extraText).Trim();
							}
							else
							{
								splits.Add(processedText);
								restText = extraText;
							}
						}
					}
					// One full pass over the labels makes one page. The loop stops after the count
					// reaches 21.
					this._lastPageNum++;
					if (this._lastPageNum > 20)
					{
						break;
					}
				}
				this._textSplits = splits.ToArray();
			}
			else
			{
				// Empty text still gives one page with one empty split.
				this._textSplits = new string[]
				{
					string.Empty
				};
				this._lastPageNum = 1;
			}
			this.SetContents();
		}

		private void SetPageNum()
		{
			this.PageNum.text = this._curPageNum + " / " + this._lastPageNum;
		}

		public void Show(DeckItemKey itemToShow)
		{
			this.Init();
			this.Title.text = DeckText.ItemName(itemToShow.ItemId);
			this.Picture.sprite2D = R.DeckLoad.UI(itemToShow.DeckId).LoadStoryPic();
			this.ProcessText(DeckText.Story(itemToShow.DeckId));
			this.SetPageNum();
			// The next button appears only when there is more than one page.
			this.NextButton.SetGOActive(this._lastPageNum > 1);
			this.StartTween();
		}
	}
}
