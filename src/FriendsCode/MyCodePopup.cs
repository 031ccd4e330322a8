/*
 * Shows the player's own code, how long it stays valid, and a hidden Space deck item.
 * TryGenerateAndOpen opens the popup at once while the code is still valid; otherwise it asks
 * Helper to generate a code and opens the popup when that finishes. While the popup is open,
 * Update restyles the code and buttons whenever the expired state flips, and a coroutine rewrites
 * the expiry text every quarter second. The hidden item becomes clickable only once it is owned,
 * and clicking it opens that item's detail popup.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Solitaire.FriendsCode
{
	// 내 코드 버튼을 눌렀을 때 나오는 팝업
	public class MyCodePopup : MonoBehaviour
	{
		public UILabel CodeLabel;

		public UILabel ExpireLabel;

		public UIWidget RefreshButton;

		public UIWidget SendButton;

		public UIWidget TouchBlocker;

		public UIWidget HiddenItemRoot;

		public UI2DSprite HiddenItemFrame;

		public UI2DSprite HiddenItemIcon;

		public UILabel HiddenItemTitle;

		public UILabel HiddenItemDesc;

		/// <summary>
		/// This starts as false, so visuals change on the first Update only if the code is already
		/// expired.
		/// </summary>
		private bool _wasCodeExpired;

		/// <summary>
		/// The Open delegate is created once and reused on later calls.
		/// </summary>
		private static Action _onReadyToShowDialog;

		public static void TryGenerateAndOpen()
		{
			if (!Manager.IsCodeExpired())
			{
				MyCodePopup.Open();
				return;
			}
			if (MyCodePopup._onReadyToShowDialog == null)
			{
				MyCodePopup._onReadyToShowDialog = MyCodePopup.Open;
			}
			Helper.RequestGenerateWithUI(MyCodePopup._onReadyToShowDialog);
		}

		private static void Open()
		{
			MyCodePopup myCodePopup = R.UI.InstantiateMyCodePopup();
			myCodePopup.transform.SetParent(UIRoot.cur.transform, false);
		}

		private void Awake()
		{
			TouchBlocker.SetOnClick(this.Close);
			RefreshButton.SetOnClick(this.Refresh);
			SendButton.SetOnClick(this.Send);
			CodeLabel.text = Manager.GetCodeForDisplay();
			this.InitHiddenItem();
			base.StartCoroutine(CoroutineUpdateExpireLabel());
		}

		private void Update()
		{
			bool isExpired = Manager.IsCodeExpired();
			if (this._wasCodeExpired != isExpired)
			{
				this._wasCodeExpired = isExpired;
				// When expired, the code and send button are dimmed to 0.7, the code shifts to x
				// -16, sending is disabled and the refresh button is shown. When valid, alpha is 1
				// and x is 0.
				float alpha = (!isExpired) ? 1f : 0.7f;
				CodeLabel.alpha = alpha;
				CodeLabel.transform.SetLocalPosX((!isExpired) ? 0 : -16);
				SendButton.alpha = alpha;
				SendButton.GetComponent<BoxCollider>().enabled = !isExpired;
				RefreshButton.SetGOActive(isExpired);
			}
		}

		private void Close()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}

		private void Refresh()
		{
			Helper.RequestGenerateWithUI(delegate
			{
				// After a new code is generated, the label is rebuilt from it.
				CodeLabel.text = Helper.ToDisplayString(Manager.JustGetCode());
			});
		}

		private void Send()
		{
			Share.SendMyCodeAndRewardIfCan();
		}

		private IEnumerator CoroutineUpdateExpireLabel()
		{
			// The loop ends only when the popup's GameObject is destroyed, which stops the
			// coroutine.
			for (;;)
			{
				string timeLeft = Manager.MakeExpireTimeLeftDisplayString();
				string text = GameText.Get("my_code_expires_in");
				text = text.Replace("{{TimeLeft}}", timeLeft);
				ExpireLabel.text = text;
				yield return CoroutineConst.WaitFor_0_25_Second;
			}
		}

		private DeckItemKey MakeHiddenItemKey()
		{
			return new DeckItemKey(DeckId.Space, "space_anim_ufocrash");
		}

		private void InitHiddenItem()
		{
			DeckItemKey deckItemKey = this.MakeHiddenItemKey();
			bool hasItem = MyDeck.HasItem(deckItemKey);
			if (hasItem)
			{
				this.HiddenItemRoot.SetOnClick(this.OnClickHiddenItem);
				this.HiddenItemTitle.text = DeckText.ItemName(deckItemKey.ItemId);
				this.HiddenItemDesc.text = GameText.Get("friends_code_hidden_item_after_unlock");
				R.Deck.UIAtlasLoader atlasLoader = R.DeckLoad.UIAtlas(deckItemKey.DeckId);
				DeckItemData data = DeckDB.Find(deckItemKey);
				this.HiddenItemIcon.sprite2D = atlasLoader.GetItemIcon(data.SpriteName);
				this.HiddenItemIcon.MakePixelPerfect();
				GameObject hiddenItemGO = this.HiddenItemRoot.gameObject;
				// Press color and scale feedback on the frame is added at runtime, and only for an
				// owned item.
				UIButtonColor buttonColor = hiddenItemGO.AddComponent<UIButtonColor>();
				buttonColor.tweenTarget = this.HiddenItemFrame.gameObject;
				buttonColor.defaultColor = Color.white;
				UIButtonScale buttonScale = hiddenItemGO.AddComponent<UIButtonScale>();
				buttonScale.tweenTarget = this.HiddenItemFrame.transform;
			}
			else
			{
				// When the item is not owned, a fixed placeholder title is shown and no click
				// handler is set.
				this.HiddenItemTitle.text = "???? ????";
				this.HiddenItemDesc.text = GameText.Get("friends_code_hidden_item_before_unlock");
			}
		}

		private void OnClickHiddenItem()
		{
			// This popup closes before the item detail opens, and no buy callback is passed.
			this.Close();
			DeckItemKey deckItemKey = this.MakeHiddenItemKey();
			DeckItemData data = DeckDB.Find(deckItemKey);
			DeckDetailPopup.Open(data, null);
		}
	}
}
