/*
 * Choosing a ceremony message and showing it are two separate steps. PickToPlay stores the key and
 * a random message index from the deck's text cache, and PlaySelected later shows that message
 * only when it is given the same key. The message goes under the UI root and is tied to
 * effectRoot's screen position across the world and UI cameras.
 */
using UnityEngine;

namespace Solitaire
{
	public static class CeremonyMessageSelector
	{
		public static int MessageIdx => _messageIdx;
		
		static int _messageIdx = -1;
		
		static CeremonyKey _ceremonyKey;
		
		public static void PickToPlay(CeremonyKey ceremonyKey)
		{
			_ceremonyKey = ceremonyKey;
			var db = CeremonyTextCache.TryLoad(ceremonyKey.DeckId);
			// -1 means the text cache held nothing for the deck, or the pick gave -1.
			_messageIdx = db == null ? -1 : db.TryPickRandom(ceremonyKey.ItemId);
		}

		public static void PlaySelected(CeremonyKey ceremonyKey, Transform effectRoot)
		{
			if (_ceremonyKey.IsInvalid)
			{
				Debug.LogError("pick before play: " + ceremonyKey);
				return;
			}

			// With no message index the call returns quietly, without logging an error.
			if (_messageIdx == -1) return;
			
			if (_ceremonyKey != ceremonyKey)
			{
				Debug.LogError("ceremony key is different: " + _ceremonyKey + ", " + ceremonyKey);
				return;
			}
			
			var db = CeremonyTextCache.TryLoad(ceremonyKey.DeckId);
			if (db == null)
			{
				Debug.LogError("db is null: " + ceremonyKey.DeckId.Serialize());
				return;
			}
			
			var message = db.Get(ceremonyKey.ItemId, _messageIdx);
			if (message == null) return;
			
			var parent = UIRoot.cur.transform;
			var appearance = R.DeckLoad.Ceremony(ceremonyKey).MessageAppearance;
			PlayMessage(parent, effectRoot, message, appearance);
		}

		static void PlayMessage(Transform parent, Transform effectRoot, string message, WinningCeremonyMessageAppearance appearance)
		{
			var shower = HUDCeremonyTextShower.Play(message, appearance, parent);
			var binder = shower.gameObject.AddComponent<ViewportPositionBinder>();
			binder.Init(GameCameras.World, effectRoot, GameCameras.UI);
			// Separate offsets apply for tall and wide screens, taken from the ceremony's message
			// appearance.
			binder.SetLocalOffset(appearance.PositionTall, appearance.PositionWide);
		}
	}
}
