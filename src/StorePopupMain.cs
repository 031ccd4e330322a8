/*
 * Store popup created under the UI root at its configured panel depth. It starts looping tweens
 * and enables the buy button only when DeckGasha reports enough uncollected items. Clicking the
 * background or the close button destroys it, and OnDestroy turns off the FPS smoothing that Start
 * turned on.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
	public class StorePopupMain : MonoBehaviour
	{
		public UIWidget BG;
		public UIWidget CloseButton;
		public StorePopupButton BuyButton;
		public Transform Tada;
		public Transform Saliva;
		public Transform Product;
		public SpeechBubble Bubble;

		private FpsSmooth _fpsSmooth;

		public static void Open()
		{
			var popup = R.UI.InstantiateStorePopup();
			var root = UIRoot.cur.transform;
			popup.transform.SetParent(root, false);
			var panel = popup.FindPanel();
			panel.depth = UIConfig.CollectionDepth.StorePopup;
		}

		void Start()
		{
			NGUIHelper.SetOnClick(BG, Close);
			NGUIHelper.SetOnClick(CloseButton, Close);
			var enabled = DeckGasha.HasEnoughUncollectedItemsToBuyGashaWithCash();
			BuyButton.Init(enabled, OnClickBuyButton, OnClickDisabledBuyButton);
			StartTween();

			_fpsSmooth.On();
		}

		void OnDestroy()
		{
			_fpsSmooth.Off();
		}

		void Close()
		{
            Destroy (gameObject);
		}

		void StartTween()
		{
			Tada.DOLocalRotateForever(5f, true);
			Saliva.DOLocalMoveY(-5f, 1.5f).SetRelativeYoyoForever();
			Product.DOScale(1.04f, 2f).SetYoyoForever().SetEaseLinear();
		}

		void OnClickBuyButton()
		{
			DeckIAPWithUI.BuyGasha((results) =>
			{
				// Takes the last purchase result; if the list is empty, the DeckId of
				// default(DeckGasha.Result) is used.
				var result = results.LastOrDefault(default(DeckGasha.Result));
				SceneLoader.LoadDeckDetail(result.DeckId);
			}, null);
		}

		void OnClickDisabledBuyButton()
		{
			Bubble.SetActiveAndShowMessage(GameText.Get ("storepopup_cannot_buy_text"));
		}
	}
}
