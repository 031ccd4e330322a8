/*
 * Places tableau cards vertically, packing the spacing so a whole column fits above the board's
 * bottom edge. The spacing is computed once per column from all its cards. Each card's y is then
 * the base minus the spacings of the cards above it, with face-down cards spaced tighter than
 * face-up ones.
 */
using System;
using Debug = UnityEngine.Debug;
using Math = System.Math;
using UnityEngine;

namespace Solitaire
{
    public static class TableauAligner
    {
        /// <summary>
        /// Packed spacing ranges in world units: face-down 0.15 to 0.25, face-up 0.33 to 0.53.
        /// </summary>
        private const float _maxDownPackedSpace = 0.25f;
        private const float _maxUpPackedSpace = 0.53f;
        private const float _minDownPackedSpace = 0.15f;
        private const float _minUpPackedSpace = 0.33f;

        public struct CardInterval
        {
            public float Down;
            public float Up;

            public CardInterval(float down, float up)
            {
                Down = down;
                Up = up;
            }
        }

        private static void CountUpAndDownCards(Pile pile, PileIdx pileIdx, out int numUpCard, out int numDownCard)
        {
            numUpCard = 0;
            numDownCard = 0;

            // Counts only cards up to pileIdx. Positions past the end count as face-up, covering
            // cards not yet in the pile; for example, 3 cards (down, down, up) at index 4 give 3
            // up and 2 down.
            int faceCount = Math.Min((int)pileIdx + 1, pile.Count);

            for (int i = 0; i < faceCount; i++)
            {
                Card card = pile[(PileIdx)i];

                if (card.IsFaceUp())
                {
                    numUpCard++;
                }
                else
                {
                    numDownCard++;
                }
            }

            if ((int)pileIdx >= pile.Count)
            {
                numUpCard += ((int)pileIdx - pile.Count + 1);
            }
        }

        private static float CalculateY(CardInterval interval, int numUpCard, int numDownCard)
        {
            float yPos = GameBoardLayout.TableauBaseY;

            // The first card sits at the base. Each down card adds Down and each later up card
            // adds Up; spacing (0.25, 0.53) with 2 down and 3 up gives the base minus 1.56.
            if (numUpCard != 0)
            {
                yPos -= interval.Up * (numUpCard - 1);
                yPos -= interval.Down * numDownCard;
            }
            else if (numDownCard != 0)
            {
                yPos -= interval.Down * (numDownCard - 1);
            }

            return yPos;
        }

        private static float CalculateY(Pile pile, PileIdx pileIdx)
        {
            CardInterval interval = CalculateInterval(pile);
            CountUpAndDownCards(pile, pileIdx, out int numUpCard, out int numDownCard);

            return CalculateY(interval, numUpCard, numDownCard);
        }

        public static Vector3 CalculatePos(Pile tableau, TableauIdx tableauIdx, PileIdx pileIdx)
        {
            float xPos = GameBoardLayout.TableauX(tableauIdx);
            float yPos = CalculateY(tableau, pileIdx);
            return new Vector3(xPos, yPos, -pileIdx.ToValue());
        }

        public static Vector3 CalculatePos(Pile tableau, TableauCardLoc tableauLoc)
        {
            return CalculatePos(tableau, tableauLoc.TableauIdx, tableauLoc.PileIdx);
        }

        /// <summary>
        /// Y of the bottom edge of the last card.
        /// </summary>
        private static float CalculateBottomY(int numDownCard, float downCardInterval, int numUpCard, float upCardInterval)
        {
            return
                GameBoardLayout.TableauBaseY - numDownCard * downCardInterval - numUpCard * upCardInterval -
                GameConfig.Card.Size.y / 2f;
        }

        private static CardInterval CalculateInterval(int numUpCard, int numDownCard)
        {
            // An empty column gets zero spacing.
            if (numUpCard + numDownCard == 0)
            {
                return new CardInterval();
            }

            float cardHeightHalfSize = GameConfig.Card.Size.y / 2f;
            float bottomBorder = GameBoardBound.Bottom;
            float start = GameBoardLayout.TableauBaseY;

            int upCount = numUpCard == 0 ? numUpCard : numUpCard - 1;
            int downCount = numDownCard;

            // Tries the widest spacing first. If that overflows, it shrinks face-down spacing
            // while keeping face-up wide, then shrinks face-up spacing with face-down at its
            // minimum, and the first tier that fits wins. With downCount zero the first two tests
            // give the same result, so the second tier only divides by a nonzero count; the third
            // tier works the same way with upCount.
            if (CalculateBottomY(downCount, _maxDownPackedSpace, upCount, _maxUpPackedSpace) > bottomBorder)
            {
                return new CardInterval(_maxDownPackedSpace, _maxUpPackedSpace);
            }

             if (CalculateBottomY(downCount, _minDownPackedSpace, upCount, _maxUpPackedSpace) > bottomBorder)
             {
                 float shouldHaveSpace = start - upCount * _maxUpPackedSpace - cardHeightHalfSize;
                 float newDownSpace = (shouldHaveSpace - bottomBorder) / downCount;

                 return new CardInterval(newDownSpace, _maxUpPackedSpace);
             }

             // For example, base 2, Bottom -4, half height 0.7, 6 down and 12 up fail both earlier
             // tiers and give up spacing (2 - 0.9 - 0.7 + 4) / 11 = 0.4.
             if (CalculateBottomY(downCount, _minDownPackedSpace, upCount, _minUpPackedSpace) > bottomBorder)
             {
                 float shouldHaveSpace = start - downCount * _minDownPackedSpace - cardHeightHalfSize;
                 float newUpSpace = (shouldHaveSpace - bottomBorder) / upCount;

                 return new CardInterval(_minDownPackedSpace, newUpSpace);
             }

             // When no tier fits, minimum spacing is used and the column extends past Bottom.
             Debug.LogError("no space for tableau - up: " + numUpCard + " down: " + numDownCard);

             return new CardInterval(_minDownPackedSpace, _minUpPackedSpace);
        }

        private static CardInterval CalculateInterval(Pile pile)
        {
            // Counts the whole column. An empty pile passes index -1, counts nothing and gets zero
            // spacing.
            CountUpAndDownCards(pile, (PileIdx)(pile.Count - 1), out int numUpCard, out int numDownCard);
            return CalculateInterval(numUpCard, numDownCard);
        }
    }
}
