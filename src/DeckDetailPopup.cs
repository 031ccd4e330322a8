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
			if (deckData == null)
			{
				Debug.LogError("trying to open null");
				return;
			}
			DeckDetailPopup deckDetailPopup = DeckDetailPopup.InstantiatePopup((DeckId)deckData);
			deckDetailPopup.transform.SetParent(UIRoot.cur.transform, false);
			deckDetailPopup.ShowDeck((DeckId)deckData, onClickBuyNow);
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
			CloseButton.SetOnClick(new Action(this.Close));
			BG.SetOnClick(new Action(this.Close));
			DeckId deckId = DeckId.Space;
			string elementId = "space_effect_communicator";
			DeckItemKey deckItemKey = new DeckItemKey(deckId, elementId);
			DeckItemData data = DeckDB.Find(deckItemKey);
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
			string text = DeckText.AppearCondition(data.AppearConditionTxt);
			string text2 = DeckText.ItemDesc(data.Id);
			return text2 + "\n\n" + GameText.Get("deckdetail_appear_when_prefix") + text;
		}

		private void ShowPrice(string sku)
		{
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
			LockedItemMessage.SetGOActive(IsLocked(data));
			if (LockedItemMessage.IsGOActiveSelf())
			{
				this.FillLockedItemMessage(data.DeckId);
			}
			bool flag = DeckBuyNow.CanBuyItem(data);
			if (BottomBar != null)
			{
				BottomBar.SetGOActive(flag);
			}
			if (flag)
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
			bool flag = DeckBuyNow.CanBuyDeck(deck);
			if (BottomBar != null)
			{
				BottomBar.SetGOActive(flag);
			}
			if (flag)
			{
				this.ShowPrice("buynow.item");
				BuyButton.SetOnClick(delegate
				{
					onClickBuyButton(deck);
				});
			}
			this.Reposition(deck);
		}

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

		private void Reposition(DeckId deckId)
		{
			Desc.ResetAndUpdateAnchors();
			LockedItemMessage.ResetAndUpdateAnchors();
			int num = 0;
			if (BottomBar != null && BottomBar.IsGOActiveSelf())
			{
				BottomBar.ResetAndUpdateAnchors();
				num = Desc.height + 326;
			}
			else
			{
				num = Desc.height + 210;
				if (LockedItemMessage.IsGOActiveSelf())
				{
					num += 30;
					if (deckId == DeckId.Space)
					{
						num += 96;
					}
				}
			}
			Popup.height = num;
			Popup.transform.SetLocalPosY(num / 2);
		}
	}
}
