/*
 * Runs the collection screen. Start corrects the equipped items, shows the coin balance, wires the
 * buttons, plays the table's add animation, tries the rate prompt and lays out the grid for the
 * current aspect. An open button buys a deck gasha with coins only after the bubble's checks pass.
 * Close buttons and the back key return to the game scene.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    public class CollectionMain : MonoBehaviour
    {
        public UIScrollView ScrollView;
        public CollectionTable Table;

        public UILabel CoinLabel;
        public CollectionMainBubble Bubble;

        public UIWidget StoreButton;
        public UIWidget[] OpenButtons;
        public UIWidget[] CloseButtons;

        private void Start()
        {
            UserEquip.Correct();
            
            this.CoinLabel.text = Wallet.Money.ToString();
            // Re-reads the balance every 0.1 s, so changes made outside this screen's code still
            // show.
            this.StartCoroutineLoop(0.1f, true, () => { this.CoinLabel.text = Wallet.Money.ToString(); });

            this.RegisterCallbacks();

            this.Table.PlayAddAll();

            RateGameChecker.TryOpen();

            // Applies the current aspect once, since the subscription only covers later changes.
            this.AfterScreenAspectChange(ScreenAspectHandler.Cur);
        }

        private void OnEnable()
        {
            ScreenAspectHandler.AfterScreenAspectChange += this.AfterScreenAspectChange;
            BackKeyBinder.Push(this, Close);
        }

        private void OnDisable()
        {
            ScreenAspectHandler.AfterScreenAspectChange -= this.AfterScreenAspectChange;
            BackKeyBinder.Erase(this);
        }

        private void RegisterCallbacks()
        {
            foreach (UIWidget butt in this.CloseButtons)
            {
                butt.SetOnClick(this.Close);
            }

            foreach (UIWidget butt in this.OpenButtons)
            {
                butt.SetOnClick(this.OnClickOpenButton);
            }
            this.StoreButton.SetOnClick(StorePopupMain.Open);
        }

        private void Close()
        {
            SceneLoader.LoadGame();
        }

        private void OnClickOpenButton()
        {
            if (!this.Bubble.CheckCanGashaAndShowMessageIfNotPossible())
            {
                return;
            }

            DeckGashaHelper.BuyGashaWithCoinAndLoadScene(skipIntro: false);
        }

        private void AfterScreenAspectChange(ScreenAspect aspect)
        {
            // After an aspect change, the view returns to the top and the grid is laid out again.
            this.ScrollView.SetScrollToTopAndStopDragMomentum(false);
            this.Table.RepositionGrid(aspect);
        }
    }

    /// <summary>
    /// Serializable, so it appears as an inspector field of CollectionMain and holds the speech
    /// bubble that reports why an open is refused.
    /// </summary>
    [Serializable]
    public struct CollectionMainBubble
    {
        public SpeechBubble Bubble;

        public bool CheckCanGashaAndShowMessageIfNotPossible()
        {
            // The all-collected check runs first, so its message wins over the not-enough-coin
            // message.
            if (DeckGasha.IsAllItemCollected())
            {
                this.ShowAllItemCollected();
                return false;
            }
            
            if (!Wallet.CanBuyDeckGasha())
            {
                this.ShowNotEnoughCoin();
                return false;
            }

            return true;
        }

        private void ShowNotEnoughCoin()
        {
            this.ShowMessage(GameText.Get("collection_not_enough_coin"));
        }

        private void ShowAllItemCollected()
        {
            this.ShowMessage(GameText.Get("collection_collected_all_item"));
        }

        private void ShowMessage(string msg)
        {
            this.Bubble.SetActiveAndShowMessage(msg);
        }
    }
}
