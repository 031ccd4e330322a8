/*
 * Returns all 52 card objects ordered by casting ranks 13 down to 1, with suits 0 to 3 within each
 * rank, so the first four entries are the rank-13 cards.
 */
using UnityEngine;

namespace Solitaire
{
    public static class GameBoardHelper
    {
        public static CardGO[] NewSortedCardSeq(this GameBoard thiz)
        {
            CardGO[] seq = new CardGO[52];
            int i = 0;

            for (int rank = 13; rank != 0; --rank)
            {
                for (int suit = 0; suit != 4; ++suit)
                {
                    CardKey key = new CardKey((CardRank)rank, (CardSuit)suit);
                    seq[i++] = thiz[key];
                }
            }

            return seq;
        }
    }
}
