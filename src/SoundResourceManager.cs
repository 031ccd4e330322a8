using UnityEngine;


namespace Solitaire
{
	/// <summary>
	/// サウンドリソースを管理する static class。
	/// 永続的なロードが必要なものは Permanent に、スタック（プレイ中のみ）で読みたいものは Volatile。
	/// </summary>
	public static class SoundResourceManager
	{
		public const AudioHash InvalidSE = (AudioHash)(-1);
		public const int InvalidMusic = -1;


		public static readonly SELoader SEPermanent = new SELoader();
		public static readonly SELoader SEVolatileDeck = new SELoader();

		public static readonly MusicLoader MusicPermanent = new MusicLoader();
		public static readonly MusicLoader MusicVolatileDeck = new MusicLoader();


		static SoundResourceManager()
		{
			// The handler is subscribed only once something first touches this class.
			UserEquip.OnDeckChanged += OnDeckChanged;

			MusicVolatileDeck.UnloadAll();	// IMPORTANT: clear to avoid first usage increment bug
		}

		/// <summary>
		/// The permanent loader is searched first, so a hash present in both returns the permanent
		/// slot. It returns -1 when the hash is in neither.
		/// </summary>
		public static int FindMusic(AudioHash hash)
		{
			int slotIdx = MusicPermanent.Find(hash);
			if (slotIdx != InvalidMusic) return slotIdx;

			slotIdx = MusicVolatileDeck.Find(hash);
			if (slotIdx != InvalidMusic) return slotIdx;

			return InvalidMusic;
		}

		static void OnDeckChanged(DeckId newDeck, DeckId oldDeck)
		{
			// Only the deck sound effects are dropped; deck music stays loaded across deck
			// changes.
			SEVolatileDeck.UnloadAll();	// NOTE: don't unload volatile music even if deck was changed.
		}
	}



}
