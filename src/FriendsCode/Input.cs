/*
 * A keypad for entering a six-digit code. Digits fill _curCode in order, and _curCodePtr is the
 * index of the last filled slot, or -1 when none are filled. Delete and Clear step the pointer
 * back and hide those slots. Enter works only when all six slots are filled; it packs them into a
 * Code and raises OnEnterCode.
 */
using System;
using UnityEngine;

namespace Solitaire.FriendsCode
{
	public class Input : MonoBehaviour
	{
		public Assets Assets;

		public InputEnteredCode[] EnteredCodes;

		public UIWidget[] NumButtons;

		public UIWidget DeleteButton;

		public UIWidget ClearButton;

		public UIWidget EnterButton;

		private int _curCodePtr = -1;

		private int[] _curCode = new int[6];

		public event Action<Code> OnEnterCode;

		private bool _isCodeFull
		{
			get
			{
				return this._curCodePtr >= 5;
			}
		}

		private bool _isCodeEmpty
		{
			get
			{
				return this._curCodePtr <= -1;
			}
		}

		private void Awake()
		{
			for (int i = 0; i != this.EnteredCodes.Length; i++)
			{
				this.EnteredCodes[i].Init(this.Assets);
			}
			for (int j = 0; j != this.NumButtons.Length; j++)
			{
				// Button index j enters digit j+1, except the tenth button, which enters 0.
				int digit = j + 1;
				if (digit == 10)
				{
					digit = 0;
				}
				// digit is declared inside the loop, so each closure captures its own value.
				this.NumButtons[j].SetOnClick(delegate
				{
					this.OnClickNum(digit);
				});
			}
			this.DeleteButton.SetOnClick(this.OnClickDelete);
			this.ClearButton.SetOnClick(this.OnClickClear);
			this.EnterButton.SetOnClick(this.OnClickEnter);
		}

		private Code BuildCode()
		{
			int codeValue = 0;
			int i = 0;
			while (i != this._curCode.Length)
			{
				// The digits are packed in base ten: 1,2,0,4,5,6 becomes 120456, and leading zeros
				// drop, so 0,0,1,2,3,4 becomes 1234.
				codeValue *= 10;
				codeValue += this._curCode[i];
				i++;
			}
			return (Code)codeValue;
		}

		private void ShowEnteredCode(int idx, int n)
		{
			this.EnteredCodes[idx].Show(n);
		}

		private void HideEnteredCode(int idx)
		{
			this.EnteredCodes[idx].Hide();
		}

		private void OnClickNum(int n)
		{
			if (this._isCodeFull)
			{
				return;
			}
			this._curCodePtr++;
			this._curCode[this._curCodePtr] = n;
			this.ShowEnteredCode(this._curCodePtr, n);
			if (this._isCodeFull)
			{
				return;
			}
		}

		private void OnClickDelete()
		{
			if (this._isCodeEmpty)
			{
				return;
			}
			// The slot filled last is hidden, and the pointer moves back one.
			int curCodePtr = this._curCodePtr;
			this._curCodePtr --;
			this.HideEnteredCode(curCodePtr);
		}

		private void OnClickClear()
		{
			if (this._isCodeEmpty)
			{
				return;
			}
			for (int i = 0; i <= this._curCodePtr; i++)
			{
				this.HideEnteredCode(i);
			}
			this._curCodePtr = -1;
		}

		private void OnClickEnter()
		{
			if (!this._isCodeFull)
			{
				return;
			}
			if (this.OnEnterCode != null)
			{
				this.OnEnterCode(this.BuildCode());
			}
		}
	}
}
