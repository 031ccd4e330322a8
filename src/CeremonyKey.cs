/*
 * A serializable value names a ceremony by type, deck id and item id. Equality and hashing use all
 * three fields. ToString writes "type:deck:item" with the two enums as integers, and Parse reads
 * that form back, returning Invalid after logging an error when the text does not fit.
 */
using System;
using UnityEngine;

namespace Solitaire
{
	[Serializable]
	public struct CeremonyKey
	{
		/// <summary>
		/// Only a type of -1 marks a key as invalid; the deck id and the empty item id play no part
		/// in IsValid.
		/// </summary>
		public static readonly CeremonyKey Invalid = new CeremonyKey((CeremonyType)(-1), Solitaire.DeckId.Invalid, string.Empty);
		public static readonly CeremonyKey CardDefault = Card(Solitaire.DeckId.Default, CardCeremonies.DefaultCeremonyItemId);
		
		[SerializeField] public CeremonyType Type;
		[SerializeField] public DeckId DeckId;
		[SerializeField] public string ItemId;
		
		public CeremonyKey(CeremonyType type, DeckId deckId, string itemId)
		{
			Type = type;
			DeckId = deckId;
			ItemId = itemId;
			
			Validate();
		}
		
		public CeremonyKey(CeremonyType type, DeckItemKey deckItemKey)
		{
			Type = type;
			DeckId = deckItemKey.DeckId;
			ItemId = deckItemKey.ItemId;
			
			Validate();
		}
		
		public CeremonyKey(DeckItemData deckItemData)
		{
			Type = deckItemData.Type.ToCeremonyType();
			DeckId = deckItemData.DeckId;
			ItemId = deckItemData.Id;
			
			Validate();
		}
		
		public DeckItemKey DeckItemKey => new DeckItemKey(DeckId, ItemId);
		
		public bool IsValid => Type != (CeremonyType)(-1);
		public bool IsInvalid => !IsValid;
		
		public bool IsCard => Type == CeremonyType.Card;
		public bool IsObj => Type == CeremonyType.Obj;
		public bool IsAnim => Type == CeremonyType.Anim;
		
		void Validate() { }
		
		public override string ToString()
		{
			return SB.Inst.Append((int)Type).Append(':').Append((int)DeckId).Append(':').Append(ItemId).ToString();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is CeremonyKey)) return false;
			// Unboxes and uses the typed comparison, so the boxed form and the typed form always
			// agree.
			return ((CeremonyKey)obj).Equals(this);
		}
		
		public bool Equals(CeremonyKey other)
		{
			return Type == other.Type && DeckId == other.DeckId && ItemId == other.ItemId;
		}
		
		public override int GetHashCode()
		{
			// ItemId must be non-null here, or the hash call throws.
			return ((int)Type * 373) + ((int)DeckId * 389) + (ItemId.GetHashCode() * 433);
		}
		
		public static bool operator==(CeremonyKey a, CeremonyKey b) { return  a.Equals(b); }
		public static bool operator!=(CeremonyKey a, CeremonyKey b) { return !(a == b); }
			
		public static CeremonyKey Card(DeckItemKey deckItemKey) { return new CeremonyKey(CeremonyType.Card, deckItemKey); }
		public static CeremonyKey Card(DeckId deckId, string itemId) { return new CeremonyKey(CeremonyType.Card, deckId, itemId); }
		
		public static CeremonyKey Obj(DeckId deckId, string itemId) { return new CeremonyKey(CeremonyType.Obj, deckId, itemId); }
		
		public static CeremonyKey Anim(DeckId deckId, string itemId) { return new CeremonyKey(CeremonyType.Anim, deckId, itemId); }
		
		public static CeremonyKey Parse(string ser)
		{
			// An item id that contains ':' gives more than three tokens and is rejected. "2:0:abc"
			// gives type 2, deck 0 and item "abc".
			var ts = ser.Split(':');
			if (ts.Length != 3)
			{
				Debug.LogError("wrong token count: " + ser);
				return CeremonyKey.Invalid;
			}
			
			if (!int.TryParse(ts[0], out int typeI))
			{
				Debug.LogError("wrong type: " + ts[0]);
				return CeremonyKey.Invalid;
			}

			if (!int.TryParse(ts[1], out int deckIdI))
			{
				Debug.LogError("wrong type: " + ts[1]);
				return CeremonyKey.Invalid;
			}
			
			var itemId = ts[2];

			// The integers are cast without any range check, so a type of -1 gives an invalid key.
			var key = new CeremonyKey((CeremonyType)typeI, (DeckId)deckIdI, itemId);
			return key;
		}
	}
}
