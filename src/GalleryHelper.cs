/*
 * Holds the grid size and piece padding for each frame index, and steps between gallery frames.
 * Stepping moves through the three frames of a deck. Past either end, it moves to the next or
 * previous deck in display order that is complete and is not the Space deck.
 */
using UnityEngine;
using System;

namespace Solitaire
{
    public static class GalleryHelper
    {
        public static int GetSizeForIdx(int idx)
        {
            // Frames 0, 1 and 2 are grids of 3, 5 and 10 pieces per side; any other index logs an
            // error and gives 1.
            switch (idx)
            {
                case 0: return 3;
                case 1: return 5;
                case 2: return 10;
                default:
                    Debug.LogError("unhandled idx: " + idx);
                    return 1;
            }
        }

        public static int TotalPieceForIdx(int idx)
        {
            var size = GetSizeForIdx(idx);
            // For example, index 1 gives 5 * 5 = 25 pieces.
            return size * size;
        }

        public static int GetPaddingForIdx(int idx)
        {
            // Padding shrinks as the grid gets finer; any other index logs an error and gives 0.
            switch (idx)
            {
                case 0: return 7;
                case 1: return 4;
                case 2: return 2;
                default:
                    Debug.LogError("unhandled idx: " + idx);
                    return 0;
            }
        }

        /** --------------------------------------------------
         * case 1: CompleteFrame -> Prev
         *      0 -> 1 -> 2
         * --------------------------------------------------
         *  case 2: Rotate
         **/
        private static bool CanShowDeck(DeckId deckId)
        {
            if (deckId == DeckId.Space)
            {
                return false;
            }

            if (!MyDeckHelper.IsCompleted(deckId))
            {
                return false;
            }

            return true;
        }

        private static DeckId RotateUntilCanShow(DeckId deckId, bool forward)
        {
            var order = DeckDBHelper.DisplayOrder;
            var start = DeckDBHelper.GetDisplayOrder(deckId);
            var dir   = forward ? 1 : -1;

            for (var i = 1; i != Int32.MaxValue; ++i)
            {
                // After order.Length tries with no match, the starting deck is kept.
                if (i > order.Length)
                {
                    return deckId;
                }

                // start moves one step in the chosen direction on each pass, and Repeat is applied
                // to it when reading the order.
                var curr = order.Repeat(start += dir);
                if (CanShowDeck(curr))
                {
                    return curr;
                }
            }

            return default(DeckId);
        }

        public static GalleryFrameKey GetFrameToShowNext(GalleryFrameKey key)
        {
            // Inside a deck only the index changes; for example, index 1 goes to 2.
            if (!key.IsLast())
            {
                return new GalleryFrameKey(key.DeckId, key.Idx + 1);
            }

            const bool forward = true;
            var nextDeck = RotateUntilCanShow(key.DeckId, forward);

            return GalleryFrameKey.First(nextDeck);
        }

        public static GalleryFrameKey GetFrameToShowPrev(GalleryFrameKey key)
        {
            if (!key.IsFirst())
            {
                return new GalleryFrameKey(key.DeckId, key.Idx - 1);
            }

            const bool forward = false;
            var prevDeck = RotateUntilCanShow(key.DeckId, forward);

            // Stepping back from frame 0 lands on the last frame, index 2, of the previous
            // showable deck.
            return GalleryFrameKey.Last(prevDeck);
        }
    }
}
