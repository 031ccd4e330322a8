/*
 * Identifies one gallery frame by deck and frame index, where index 0 is the first frame of a deck
 * and 2 the last. It builds the names and keys used for that frame's text, share path, puzzle
 * texture and full image. It compares and hashes by both fields, so it can serve as a dictionary
 * key. Serialize and Deserialize convert it to and from deck:index text.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    public struct GalleryFrameKey
    {
        public DeckId DeckId;
        public int Idx;

        public GalleryFrameKey(DeckId deckId, int idx)
        {
            DeckId = deckId;
            Idx = idx;
        }

        public static GalleryFrameKey First(DeckId deckId)
        {
            return new GalleryFrameKey(deckId, 0);
        }

        public static GalleryFrameKey Last(DeckId deckId)
        {
            return new GalleryFrameKey(deckId, 2);
        }

        public bool IsInvalid
        {
            // Both the zero value and DeckId.Invalid count as invalid, so a default key is
            // invalid.
            get { return DeckId == 0 || DeckId == DeckId.Invalid; }
        }

        public bool IsFirst()
        {
            return Idx == 0;
        }

        public bool IsLast()
        {
            return Idx == 2;
        }

        public string ToTextKey()
        {
            return DeckIdHelper.Serialize(DeckId) + Idx;
        }

        public string ToShareSubUrl()
        {
            var org = DeckIdHelper.Serialize(DeckId) + Idx;
            // The share path is the Djb2 hash of the text key, not the readable key itself.
            return Djb2.HashUintStr(org);
        }

        public string ToPuzzleName()
        {
            // Asset names count frames from 1, so index 0 of a deck gives the suffix _1.
            return "puzzle_" + DeckIdHelper.SerializeLower(DeckId) + "_" + (Idx + 1);
        }

        public string ToFrameName()
        {
            return "img_" + DeckIdHelper.SerializeLower(DeckId) + "_" + (Idx + 1);
        }

        public bool Equals(GalleryFrameKey o)
        {
            return DeckId == o.DeckId && Idx == o.Idx;
        }

        public override bool Equals(object o)
        {
            if (!(o is GalleryFrameKey))
            {
                return false;
            }

            return Equals((GalleryFrameKey) o);
        }

        public override int GetHashCode()
        {
            // For example, deck value 3 and index 1 give 3 * 491 + 1 * 431 = 1904.
            return ((int) DeckId) * 491 + Idx * 431;
        }

        public override string ToString()
        {
            return ToTextKey();
        }

        public static bool operator ==(GalleryFrameKey a, GalleryFrameKey b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(GalleryFrameKey a, GalleryFrameKey b)
        {
            return !(a == b);
        }

        /****************************************************************/
        /*  serde                                                       */
        /****************************************************************/
        public string Serialize()
        {
            return DeckIdHelper.Serialize(DeckId) + ':' + Idx;
        }

        public static GalleryFrameKey Deserialize(string ser)
        {
            const int INVALID_IDX = -1;

            // Splits at the first colon. Text without a colon logs an error and returns the
            // default key, which IsInvalid reports as invalid.
            var ch = ser.IndexOf(':');
            if (ch == INVALID_IDX)
            {
                Debug.LogError("delim not found");
                return default(GalleryFrameKey);
            }

            var deckId = DeckIdHelper.Parse(ser.Substring(0, ch));
            // Int32.Parse throws on an index that is not numeric, so only text from Serialize is
            // expected here.
            var idx    = Int32.Parse(ser.Substring(ch + 1));
            return new GalleryFrameKey(deckId, idx);
        }
    }
}
