/*
 * Fills a small deck cover from a DeckId. It sets the cover sprite, shows sepia art and tape for
 * decks the player does not own, sets the progress display from the collection ratio and shows the
 * new badge. Decks with special art are handled last. The owner sets OnClick; the click handler
 * reads it at click time and passes the deck id given to Show.
 */
using System;
using UnityEngine;
using DeckData = Solitaire.DeckData;

namespace Solitaire
{
    public class DeckCoverSmall : MonoBehaviour
    {
        public UI2DSprite Cover;
        public UI2DSprite Tape;
        public UI2DSprite Progress;
        public UI2DSprite ProgressBar;
        public UI2DSprite CompleteBadge;
        public UI2DSprite NewBadge;
        public UIDragScrollView DragScrollView;

        public Action<DeckId> OnClick;

        /// <summary>プロパティをセットする</summary>
        public void Show(DeckId deckId)
        {
            NGUIHelper.SetOnClick(gameObject, () => OnClick.CheckAndCall(deckId));

            Cover.sprite2D = R.DeckUI.LoadCoverSmall(deckId);

            // テープと進捗バー
            bool isOwned = MyDeck.HasDeck(deckId);
            if (!isOwned)
            {
                Cover.material = R.Materials.LoadSepia();
                Tape.gameObject.SetActive(true);
                SetProgressBar(0);
            }
            else
            {
                Tape.gameObject.SetActive(false);
                SetProgressBar(GetProgress(deckId));
            }

            // newバッジ
            bool isNew = MyNewMarkers.Deck.Check(deckId);
            NewBadge.gameObject.SetActive(isNew);

            // 特殊演出
            CustomizeContent(deckId, isOwned);
        }
        /// <summary>
        /// Runs after the common setup, so for the Space deck it overrides the sepia material and,
        /// when the deck is not owned, the cover sprite.
        /// </summary>
        void CustomizeContent(DeckId deckId, bool isOwned)
        {
            if (deckId == DeckId.Space)
            {
                Cover.material = null;
                if (!isOwned)
                {   // 未取得は鍵付き画像にする
                    Cover.sprite2D = R.CollectionUI.LoadCoverSpaceLock();
                }
                Tape.sprite2D = R.CollectionUI.LoadTapeSpace();
                Tape.MakePixelPerfect();
            }
        }

        /// <summary>コレクション達成率</summary>
        static float GetProgress(DeckId deckId)
        {
            var belongings = MyDeck.FindBelongings(deckId);
            // If no belongings are found, an error is logged and the deck is shown as complete
            // (1).
            if (belongings == null)
            {
                Debug.LogError("Not Found Belongings");
                return 1f;
            }

            if (belongings.IsAllCollected()) return 1f;
            // Zero owned items gives 0, which SetProgressBar shows as the "?" state rather than as
            // an empty bar.
            if (belongings.OwnCount == 0) return 0f;

            int total = belongings.Data.CollectableItemCount;
            // Example: 3 owned of 12 collectable gives 0.25.
            float ratio = (float)belongings.OwnCount / total;
            return ratio;
        }
        public void SetProgressBar(float ratio)
        {
            // Three display states: exactly 0 shows only the "?" sprite, exactly 1 shows only the
            // complete badge, and anything else shows both the "?" sprite and a bar.
            if (ratio == 0) // no data
            {
                Progress.SetGOActive(true); // ?表示
                ProgressBar.SetGOActive(false);
                CompleteBadge.SetGOActive(false);
                return;
            }
            if (ratio == 1) // 完了
            {
                Progress.SetGOActive(false);
                ProgressBar.SetGOActive(false);
                CompleteBadge.SetGOActive(true); // 完了バッジ表示
                return;
            }

            CompleteBadge.SetGOActive(false);
            Progress.SetGOActive(true); // ?表示
            ProgressBar.SetGOActive(true);

            // The bar is scaled from its current width, for example 200 × 0.25 = 50. Because the
            // result is written back, calling this again on the same cover scales the already
            // shortened width.
            int width = (int)(ProgressBar.width * ratio);
            ProgressBar.width = width;
        }
    }
}
