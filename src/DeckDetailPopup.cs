/*
 * Builds and sizes a detail popup for either a whole deck or a single deck item. Each static Open
 * overload picks a prefab, attaches it under the current UI root, fills it through ShowDeck or
 * ShowItem, then plays a bounce tween. Both Show methods switch which top bar is visible and set
 * the description text. They show the buy bar and price only when a purchase is allowed, route the
 * buy button to the caller's callback, and end with Reposition so the popup height fits the new
 * text. The close button and background both destroy the popup.
 */
using UnityEngine;
using System;

namespace Solitaire
{
	// 기본덱/덱아이템을 선택했을 때 보이는 팝업
	public class DeckDetailPopup : MonoBehaviour
	{
		public Transform Container;
		public UIWidget Popup;

		public UIWidget CloseButton;

		public DeckDetailPopupDeckTopbar DeckTopbar;
		public DeckDetailPopupItemTopbar ItemTopbar;

		public UIWidget BuyButton;
		public UILabel BuyPriceLabel;

		public UIWidget Desc;
		public UILabel DescText;

		public UIWidget BottomBar;

		public UILabel LockedItemMessage;

		public UIWidget BG;

		/// <summary>
		/// The Space deck has its own popup prefab, and every other deck shares the default one.
		/// </summary>
		private static DeckDetailPopup InstantiatePopup(DeckId deckId)
		{
			if (deckId == DeckId.Space)
			{
				return R.UI.InstantiateDeckDetailPopupSpace();
			}
			return R.UI.InstantiateDeckDetailPopup();
		}

		public static void Open(DeckData deckData, Action<DeckId> onClickBuyNow)
		{
			// A null argument is logged and no popup is created.
			if (deckData == null)
			{
				Debug.LogError("trying to open null");
				return;
			}
			DeckDetailPopup deckDetailPopup = DeckDetailPopup.InstantiatePopup(deckData);
			// Passing false keeps the prefab's local position, rotation and scale under the new
			// parent.
			deckDetailPopup.transform.SetParent(UIRoot.cur.transform, false);
			deckDetailPopup.ShowDeck(deckData, onClickBuyNow);
			deckDetailPopup.StartTween();
		}

		public static void Open(DeckItemData deckItemData, Action<DeckItemData> onClickBuyNow)
		{
			if (deckItemData == null)
			{
				Debug.LogError("trying to open null");
				return;
			}
			DeckDetailPopup deckDetailPopup = DeckDetailPopup.InstantiatePopup(deckItemData.DeckId);
			deckDetailPopup.transform.SetParent(UIRoot.cur.transform, false);
			deckDetailPopup.ShowItem(deckItemData, onClickBuyNow);
			deckDetailPopup.StartTween();
		}

		private void Awake()
		{
			CloseButton.SetOnClick(this.Close);
			BG.SetOnClick(this.Close);
			DeckItemData data = DeckDB.Find(new DeckItemKey(DeckId.Space, "space_effect_communicator"));
			this.ShowItem(data, null);
		}

		private void Close()
		{
			this.DestroyGO();
		}

		private void StartTween()
		{
			DOTweenCustom.Bounce(Container, 0.2f, 0.3f, 1.05f);
		}

		private static string MakeItemDesc(DeckItemData data)
		{
			string appearCondition = DeckText.AppearCondition(data.AppearConditionTxt);
			string itemDesc = DeckText.ItemDesc(data.Id);
			// The result is the item text, a blank line, then the localized prefix followed by the
			// appear condition.
			return itemDesc + "\n\n" + GameText.Get("deckdetail_appear_when_prefix") + appearCondition;
		}

		private void ShowPrice(string sku)
		{
			// The price comes from the IAP price cache for the SKU, with a fixed string used as
			// the fallback.
			BuyPriceLabel.text = IAPPriceCache.GetOrDefault(sku, "$0.99");
		}

		public void ShowItem(DeckItemData data, Action<DeckItemData> onClickBuyButton)
		{
			if (data == null)
			{
				return;
			}
			DeckTopbar.SetGOActive(false);
			base.gameObject.SetActive(true);
			ItemTopbar.Show(data);
			DescText.text = DeckDetailPopup.MakeItemDesc(data);
			ItemTopbar.SetGOActive(true);
			// The locked message shows only when IsLocked is true, and its text is chosen from the
			// item's deck.
			LockedItemMessage.SetGOActive(IsLocked(data));
			if (LockedItemMessage.IsGOActiveSelf())
			{
				this.FillLockedItemMessage(data.DeckId);
			}
			// Some prefabs have no BottomBar, hence the null check. When buying is not allowed,
			// the buy button's click handler is not rebound.
			bool canBuy = DeckBuyNow.CanBuyItem(data);
			if (BottomBar != null)
			{
				BottomBar.SetGOActive(canBuy);
			}
			if (canBuy)
			{
				this.ShowPrice("buynow.item");
				BuyButton.SetOnClick(delegate
				{
					onClickBuyButton(data);
				});
			}
			this.Reposition(data.DeckId);
		}

		public void ShowDeck(DeckId deck, Action<DeckId> onClickBuyButton)
		{
			ItemTopbar.SetGOActive(false);
			base.gameObject.SetActive(true);
			DeckTopbar.Show(deck);
			DescText.text = DeckText.DeckDesc(deck);
			DeckTopbar.SetGOActive(true);
			LockedItemMessage.SetGOActive(false);
			bool canBuy = DeckBuyNow.CanBuyDeck(deck);
			if (BottomBar != null)
			{
				BottomBar.SetGOActive(canBuy);
			}
			if (canBuy)
			{
				this.ShowPrice("buynow.item");
				BuyButton.SetOnClick(delegate
				{
					onClickBuyButton(deck);
				});
			}
			this.Reposition(deck);
		}

		/// <summary>
		/// A Space item counts as locked until the item itself is owned, while an item of any other
		/// deck counts as locked until its deck is owned.
		/// </summary>
		private static bool IsLocked(DeckItemData data)
		{
			DeckId deckId = data.DeckId;
			if (deckId == DeckId.Space)
			{
				return !MyDeck.HasItem(data);
			}
			return !MyDeck.HasDeck(deckId);
		}

		private void FillLockedItemMessage(DeckId deckId)
		{
			if (deckId != DeckId.Space)
			{
				LockedItemMessage.text = GameText.Get("deckdetail_unlock_first_msg");
				return;
			}
			LockedItemMessage.text = GameText.Get("deckdetail_unlock_space_msg");
		}

		/// <summary>
		/// Anchors are refreshed first so that Desc.height reflects the new text. For example, a
		/// Desc height of 200 with no bottom bar and a locked Space item gives 200+210+30+96=536,
		/// so the popup is 536 high and its local Y is 268.
		/// </summary>
		private void Reposition(DeckId deckId)
		{
			Desc.ResetAndUpdateAnchors();
			LockedItemMessage.ResetAndUpdateAnchors();
			int popupHeight = 0;
			if (BottomBar != null && BottomBar.IsGOActiveSelf())
			{
				BottomBar.ResetAndUpdateAnchors();
				popupHeight = Desc.height + 326;
			}
			else
			{
				popupHeight = Desc.height + 210;
				if (LockedItemMessage.IsGOActiveSelf())
				{
					popupHeight += 30;
					if (deckId == DeckId.Space)
					{
						popupHeight += 96;
					}
				}
			}
			Popup.height = popupHeight;
			Popup.transform.SetLocalPosY(popupHeight / 2);
		}
	}
}
