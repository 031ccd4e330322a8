/*
 * Identifies a sound by name, optionally within a deck, and reduces it to an AudioHash that serves
 * as its identity. Equality, GetHashCode and the implicit conversion all use only Hash, so loaders
 * and players key on it.
 */
using System;
using ChristopherCreates.AndroidNativeAudio;

namespace Solitaire
{
    public class AudioUrl
    {
        public readonly string Name;
        public readonly DeckId Deck;
        public readonly AudioHash Hash;

        private AudioUrl(string name)
        {
            Name = name;
            Deck = DeckId.Invalid;
            // Example: a name hashing to 1000 gives Math.Abs(1000 - 197) = 803.
            Hash = (AudioHash)Math.Abs(Name.GetHashCode() + (-197));
        }

        private AudioUrl(string name, DeckId deckId)
        {
            Name = name;
            Deck = deckId;
            // Example: a name hash of 1000 with deck value 2 gives Math.Abs(1000 + 394) = 1394.
            Hash = (AudioHash)Math.Abs(Name.GetHashCode() + (int)deckId * 197);
        }

        public bool IsDeck
        {
            get { return Deck.IsValid(); }
        }

        public bool Equals(AudioUrl url)
        {
            return Hash == url.Hash;
        }

        public override bool Equals(object obj)
        {
            var o = obj as AudioUrl;
            return o != null && Hash == o.Hash;
        }

        public override int GetHashCode()
        {
            return (int)Hash;
        }

        public static implicit operator AudioHash(AudioUrl thiz)
        {
            return thiz.Hash;
        }

        public static AudioUrl FromResources(string name, string subDir)
        {
            return new AudioUrl(name);
        }

        public static AudioUrl FromDeck(string name, DeckId deckId, string subDir)
        {
            return new AudioUrl(name, deckId);
        }
    }
}
