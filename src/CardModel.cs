using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Sprite set for one card, filled by CardAtlas.NewCardModel.
    /// </summary>
    public class CardModel
    {
        public CardRank Rank;
        public CardSuit Suit;

        public Sprite BigSuit;      // for A
        public Sprite SmallSuit;    // for 2 ~ 10
        public Sprite RankSprite;   // for Top Left & Bottom Right
        public Sprite Front;
        public Sprite Back;
        public Sprite ShadowTop;    // for ShadowGO
        public Sprite ShadowLeft;
    }
}
