/*
 * Tracks which decks the player owns and which collectable items of each deck they hold, and
 * converts that state to and from JSON-ready objects. MyDeck keeps a static map from DeckId to
 * DeckBelongings. Each DeckBelongings splits owned item ids into typed DeckItems lists, plus an
 * Unassigned fallback list. Load or LoadDefault should run before any query, since both reset the
 * map and seed the default deck. Taking an item or obtaining a deck flags the remote user state
 * for an update.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;

namespace Solitaire
{
    public class DeckItems
    {
        /// <summary>
        /// The list is created lazily, and null stands for an empty collection in every member.
        /// </summary>
        private List<string> _items;

        public DeckItems()
        {
        }

        public DeckItems(string[] items)
        {
            if (items != null)
            {
                // A null array leaves the list null, so Serialize later returns null again rather
                // than an empty array.
                _items = items.ToList();
            }
        }

        public int Count { get { return _items == null ? 0 : _items.Count; } }
        public bool Empty { get { return Count == 0; } }
        public bool NotEmpty { get { return Empty == false; } }

        public bool Contains(string name)
        {
            return _items != null && _items.Contains(name);
        }

        public string[] Serialize()
        {
            // This returns null when nothing was ever added or loaded, so a round trip keeps null
            // as null. Otherwise it returns a fresh array copy.
            return _items == null ? null : _items.ToArray();
        }

        /// <summary>
        /// 이 메서드를 통한 추가구매 후, <see cref="UserStateRemote.SetNeedUpdate"/> 호출할 필요 없음.
        /// </summary>
        public bool InternalTake(string itemId)
        {
            // The first take creates the list and needs no duplicate check. Later takes reject an
            // id that is already present and return false.
            if (_items == null)
            {
                _items = new List<string>();
            }
            else if (_items.Contains(itemId))
            {
                Debug.LogWarning("already owns: " + itemId);
                return false;
            }

            _items.Add(itemId);

            // This is only reached when the id was actually added, so a rejected duplicate never
            // triggers a remote update.
            UserStateRemote.SetNeedUpdate();
            return true;
        }

        [CanBeNull]
        public string TryRandom()
        {
            // This guards both the empty and the never-created cases, so Random only ever sees a
            // list with at least one item.
            if (Empty)
            {
                return null;
            }

            return _items.Random();
        }

        /// <summary>
        /// Iterates lazily over the live list. Adding items during enumeration makes List throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<string> Each()
        {
            if (_items == null)
            {
                yield break;
            }

            foreach (var item in _items)
            {
                yield return item;
            }
        }
    }

    public class DeckBelongings
    {
        /// <summary>
        /// Persisted shape of one deck, written with single-letter JSON keys. Id has no
        /// JsonProperty, so it is written under its field name.
        /// </summary>
        public class SerDe
        {
            public DeckId Id;

            [JsonProperty("E")]
            public string[] Effects;

            [JsonProperty("C")]
            public string[] CardCeremonies;

            [JsonProperty("O")]
            public string[] ObjCeremonies;

            [JsonProperty("A")]
            public string[] AnimCeremonies;

            [JsonProperty("S")]
            public string[] Stories;

            [JsonProperty("U")]
            public string[] Unassigned;
        }

        public readonly DeckData Data;
        public readonly DeckItems Effects;
        public readonly DeckItems CardCeremonies;
        public readonly DeckItems ObjCeremonies;
        public readonly DeckItems AnimCeremonies;
        public readonly DeckItems Stories;
        /// <summary>
        /// Receives items whose type GetItems does not map. It is serialized, but OwnCount,
        /// EachItems and IsOwned(string) all leave it out.
        /// </summary>
        public readonly DeckItems Unassigned;

        public DeckBelongings(DeckData data)
        {
            Data = data;

            Effects = new DeckItems();
            CardCeremonies = new DeckItems();
            ObjCeremonies = new DeckItems();
            AnimCeremonies = new DeckItems();
            Stories = new DeckItems();
            Unassigned = new DeckItems();
        }

        /// <summary>
        /// Each list takes its array from the loaded SerDe, and a missing array gives an empty
        /// list.
        /// </summary>
        public DeckBelongings(SerDe serDe, DeckData data)
        {
            Data = data;

            Effects = new DeckItems(serDe.Effects);
            CardCeremonies = new DeckItems(serDe.CardCeremonies);
            ObjCeremonies = new DeckItems(serDe.ObjCeremonies);
            AnimCeremonies = new DeckItems(serDe.AnimCeremonies);
            Stories = new DeckItems(serDe.Stories);
            Unassigned = new DeckItems(serDe.Unassigned);
        }

        public DeckId Id { get { return Data.Id; } }

        /// <summary>
        /// Sums only the five typed lists, so Unassigned items do not count as owned.
        /// </summary>
        public int OwnCount
        {
            get
            {
                return Effects.Count
                     + CardCeremonies.Count
                     + ObjCeremonies.Count
                     + AnimCeremonies.Count
                     + Stories.Count;
            }
        }

        /// <summary>
        /// For example, 20 collectable items with 5 effects and 3 stories owned gives 12. The
        /// result goes negative if more items are owned than the deck data lists.
        /// </summary>
        public int UncollectedItemCount { get { return Data.CollectableItemCount - OwnCount; } }

        public bool IsAllCollected()
        {
            // Uses <= 0, so an over-count still reads as fully collected.
            return UncollectedItemCount <= 0;
        }

        public SerDe Serialize()
        {
            var serDe = new SerDe();

            serDe.Id = this.Id;
            serDe.Effects = Effects.Serialize();
            serDe.CardCeremonies = CardCeremonies.Serialize();
            serDe.ObjCeremonies = ObjCeremonies.Serialize();
            serDe.AnimCeremonies = AnimCeremonies.Serialize();
            serDe.Stories = Stories.Serialize();
            serDe.Unassigned = Unassigned.Serialize();

            return serDe;
        }

        public DeckItems GetItems(DeckItemType type)
        {
            switch (type)
            {
                case DeckItemType.Effect:               return Effects;
                case DeckItemType.CardCeremony:         return CardCeremonies;
                case DeckItemType.ObjectCeremony:       return ObjCeremonies;
                case DeckItemType.AniCeremony:          return AnimCeremonies;
                case DeckItemType.Story:                return Stories;
            }

            // Unknown types are logged and routed to Unassigned, so callers always get a non-null
            // list.
            Debug.LogError("unhandled item type: " + type);
            return Unassigned;
        }

        public bool IsOwned(DeckItemData item)
        {
            // Looks only in the list for the item's own type, unlike the string overload, which
            // scans all five typed lists.
            return GetItems(item.Type).Contains(item.Id);
        }

        public bool IsOwned(string checkItemId)
        {
            // Scans Effects through Stories in order and stops at the first match. Unassigned is
            // never searched.
            foreach (var items in EachItems())
            {
                if (items.Contains(checkItemId))
                {
                    return true;
                }
            }

            return false;
        }

        public bool InternalTake(DeckItemData deckItemData)
        {
            return GetItems(deckItemData.Type).InternalTake(deckItemData.Id);
        }

        public IEnumerable<DeckItems> EachItems()
        {
            yield return Effects;
            yield return CardCeremonies;
            yield return ObjCeremonies;
            yield return AnimCeremonies;
            yield return Stories;
        }

        /// <summary>
        /// Lets a DeckBelongings be passed wherever a DeckId is expected. A null instance throws
        /// NullReferenceException here.
        /// </summary>
        public static implicit operator DeckId(DeckBelongings thiz)
        {
            return thiz.Id;
        }
    }

    public static class MyDeck
    {
        public class SerDe
        {
            public DeckBelongings.SerDe[] Decks;
        }

        /// <summary>
        /// Holds one entry per owned deck and is reset by every load.
        /// </summary>
        private static readonly Dictionary<DeckId, DeckBelongings> _dict = new Dictionary<DeckId, DeckBelongings>();
        /// <summary>
        /// Holds saved decks whose DeckData could not be found, so that Serialize writes them back
        /// unchanged.
        /// </summary>
        private static readonly List<DeckBelongings.SerDe> _skippedSerDe = new List<DeckBelongings.SerDe>();

        public static int OwnCount { get { return _dict.Count; } }

        private static void BeforeLoad()
        {
            // Both collections are cleared first and the default deck is then seeded, so every
            // load result contains DeckId.Default even when the save lacks it.
            _dict.Clear();
            _skippedSerDe.Clear();

            ForceAdd(DeckId.Default);
        }

        public static void LoadDefault()
        {
            BeforeLoad();
        }

        public static void Load(SerDe serDe)
        {
            BeforeLoad();

            // serDe.Decks must be non-null, or this foreach throws.
            foreach (var deckSerDe in serDe.Decks)
            {
                var deckId = deckSerDe.Id;
                
                var data = DeckDB.Find(deckId);
                if (data != null)
                {
                    // Indexer assignment, rather than Add, lets a saved default deck replace the
                    // seeded empty one without a duplicate-key exception.
                    _dict[deckId] = new DeckBelongings(deckSerDe, data);
                }
                else
                {
                    Debug.LogError("DeckData not found: " + deckId);
                    _skippedSerDe.Add(deckSerDe);
                }
            }
        }

        public static SerDe Serialize()
        {
            var serDe = new SerDe();
            // Sized for known plus skipped decks. For example, 3 known and 1 skipped give a 4-slot
            // array, filled with known decks first and skipped ones after.
            serDe.Decks = new DeckBelongings.SerDe[_dict.Count + _skippedSerDe.Count];

            int i = 0;
            foreach (var deck in _dict.Values)
            {
                serDe.Decks[i++] = deck.Serialize();
            }

            foreach (var skippedDeck in _skippedSerDe)
            {
                serDe.Decks[i++] = skippedDeck;
            }

            return serDe;
        }

        private static DeckBelongings ForceAdd(DeckId deckId)
        {
            // A duplicate is logged and the existing entry is returned, so the caller still
            // receives the owned deck.
            if (_dict.ContainsKey(deckId))
            {
                Debug.LogError("already have deck: " + deckId);
                return _dict[deckId];
            }

            var data = DeckDB.Find(deckId);

            var belongings = new DeckBelongings(data);
            _dict.Add(deckId, belongings);

            return belongings;
        }

        /// <summary>
        /// 이 메서드를 통한 추가구매 후, <see cref="UserStateRemote.SetNeedUpdate"/> 호출할 필요 없음.
        /// </summary>
        public static DeckBelongings InternalAddByObtain(DeckId deckId)
        {
            // The flag is set before the add and is set even when the deck was already owned,
            // because ForceAdd then just returns the existing entry.
            UserStateRemote.SetNeedUpdate();
            return ForceAdd(deckId);
        }

        [CanBeNull]
        public static DeckBelongings FindBelongings(DeckId deckId)
        {
            return _dict.GetOrDefault(deckId);
        }

        /// <summary>
        /// 아이템 유무가 아닌, 해당 덱을 소지하고 있는지 여부.
        /// </summary>
        public static bool HasDeck(DeckId deckId)
        {
            return _dict.ContainsKey(deckId);
        }

        /// <summary>
        /// Matches the item id in any typed list of that deck. A deck the player does not have
        /// gives false.
        /// </summary>
        public static bool HasItem(DeckItemKey key)
        {
            var deck = FindBelongings(key.DeckId);
            if (deck == null)
            {
                return false;
            }

            return deck.IsOwned(key.ItemId);
        }

        /// <summary>
        /// Unlike the key overload, this checks only the list that matches the item's type.
        /// </summary>
        public static bool HasItem(DeckItemData data)
        {
            var deck = FindBelongings(data.DeckId);
            if (deck == null)
            {
                return false;
            }

            return deck.IsOwned(data);
        }

        public static bool HasAnimCeremony(DeckId deckId, string ceremonyName)
        {
            var deck = FindBelongings(deckId);
            if (deck == null)
            {
                return false;
            }

            // Compares the name only against AnimCeremonies.
            return deck.AnimCeremonies.Contains(ceremonyName);
        }

        public static IEnumerable<DeckBelongings> Each()
        {
            // Returns the live value collection, so changing deck ownership while enumerating
            // makes the dictionary throw.
            return _dict.Values;
        }
    }
}
