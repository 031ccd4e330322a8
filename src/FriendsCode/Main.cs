/*
 * Controls the friends code screen. The close buttons and the back key run Close, the request
 * button calls Share.RequestOthersCode, and a code entered in Input goes to
 * Helper.RequestAcceptWithUI. Close runs the static CloseAction if one is set, and otherwise loads
 * the Space deck detail scene.
 */
using System;
using UnityEngine;

namespace Solitaire.FriendsCode
{
	public class Main : MonoBehaviour
	{
		public UIWidget[] CloseButtons;

		public UIWidget RequestButton;

		public Input Input;

		public static Action CloseAction;

		private void Awake()
		{
			this.CloseButtons.Do(delegate(UIWidget x)
			{
				x.SetOnClick(this.Close);
			});
			this.RequestButton.SetOnClick(this.OnClickRequest);
			this.Input.OnEnterCode += this.OnEnterCode;
		}

		private void OnEnable()
		{
			// The back key is bound only while this object is enabled.
			BackKeyBinder.Push(this, this.Close);
		}

		private void OnDisable()
		{
			BackKeyBinder.Erase(this);
		}

		private void Close()
		{
			if (Main.CloseAction == null)
			{
				SceneLoader.LoadDeckDetail(DeckId.Space);
				return;
			}
			Main.CloseAction.CheckAndCall();
		}

		private void OnClickRequest()
		{
			Share.RequestOthersCode();
		}

		private void OnEnterCode(Code code)
		{
			Helper.RequestAcceptWithUI(code);
		}
	}
}
