/*
 * Keeps an ordered list of ceremony keys that are reserved to be drawn first. The list is read
 * back from PlayerPrefs once, when the class is first used in play mode, and the stored key is
 * deleted right away. Reservations therefore carry over to the next run only if Save is called
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
	public static class CeremonyReserved
	{
		const string _key = "CeremonyReserved";
		static readonly List<CeremonyKey> _reserved;

		static CeremonyReserved()
		{
			if (Application.isPlaying && PlayerPrefs.HasKey(_key))
			{
				var json = PlayerPrefs.GetString(_key);
				// If the stored JSON carries no list, the null check below supplies an empty one.
				_reserved = JsonUtility.FromJson<SerDe>(json).Reserved;

				PlayerPrefs.DeleteKey(_key);
			}

			if (_reserved == null)
			{
				_reserved = new List<CeremonyKey>(16);
			}
		}

		public static void Save()
		{
			if (!Application.isPlaying)
			{
				Debug.LogError("not playing but save");
				return;
			}

			var json = JsonUtility.ToJson(new SerDe { Reserved = _reserved });
			PlayerPrefs.SetString(_key, json);
		}

		public static bool TryPush(DeckItemData deckItemData)
		{
			if (!DeckDBHelper.IsCeremony(deckItemData.Type))
			{
				// 演出追加でない
				return false;
			}

			var type = DeckDBHelper.ToCeremonyType(deckItemData.Type);

			var key = new CeremonyKey(type, deckItemData.Key);
			// Duplicates are rejected by equality, so a key is reserved at most once.
			if (_reserved.Contains(key))
			{
				Debug.Log($"already reserved: {key}");
				return false;
			}

			_reserved.Add(key);

			return true;
		}

		public static CeremonyKey Peek(DeckId deckId)
		{
			// Returns the first key reserved for the deck, in insertion order, or Invalid when
			// there is none; the key is not removed.
			foreach (var item in _reserved)
			{
				if (item.DeckId == deckId)
				{
					return item;
				}
			}
			return CeremonyKey.Invalid;
		}

		public static void Erase(CeremonyKey ceremony)
		{
			for (int i = 0; i != _reserved.Count; i++)
			{
				var key = _reserved[i];
				if (key == ceremony)
				{
					// Only the first equal entry is removed; TryPush already keeps keys unique.
					_reserved.RemoveAt(i);
					return;
				}
			}
		}

		public static void Clear()
		{
			_reserved.Clear();
		}

		public struct SerDe
		{
			public List<CeremonyKey> Reserved;
		}
	}
}
