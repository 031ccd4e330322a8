/*
 * Caches the next ceremony to show and preloads its assets. A deck change marks the choice stale,
 * and SampleAndPreloadIfNeed then resamples; for animated ceremonies the effect prefab and sound
 * load asynchronously. GetKey and GetEffectPrefab read the cache and load synchronously when it
 * doesn't match. A request counter discards async results that arrive after a newer async or
 * synchronous load.
 */
using System;
using UnityEngine;

namespace Solitaire
{
	public static class CeremonyNext
	{
		static int _lastRequestId;

		static bool _needSample = true;

		static CeremonyKey _next;
		static GameObject _effectPrefab;

		public static void Setup()
		{
			UserEquip.OnDeckChanged += (DeckId newDeck, DeckId oldDeck) =>
			{
				SetNeedSample();
			};
		}

		public static void SetNeedSample()
		{
			_needSample = true;
		}

		public static void SampleAndPreloadIfNeed(DeckId deckId)
		{
			if (_needSample)
			{
				SampleAndPreload(deckId);
			}
		}

		static void SampleAndPreload(DeckId deckId)
		{
			_needSample = false;

			var prev = _next;
			_next = CeremonySelector.Sample(deckId);
			// When the same key is drawn again, the prefab that is already loaded is kept.
			if (prev == _next)
			{
				return;
			}

			_effectPrefab = null;

			if (_next.Type != CeremonyType.Anim)
			{
				return;
			}

			LoadAsyncEffectPrefab();
			LoadAsyncAudio(_next.DeckItemKey);
		}

		static void LoadAsyncEffectPrefab()
		{
			var effect = R.DeckLoad.Ceremony(_next);
			if (effect == null) return;

			// Each async load takes a new id, and its callback stores the prefab only if the
			// counter hasn't moved since. For example, a load with id 3 is dropped once a later
			// load or a sync fallback raises the counter to 4.
			var curRequestId = _lastRequestId = _lastRequestId + 1;

			string prefabPath = effect.Prefab.PrefabPath;

			R.DeckCache.Load(_next.DeckId).LoadAsyncGAF(prefabPath, instance =>
			{
				if (_lastRequestId != curRequestId)
				{
					//キャンセル
					return;
				}
				_effectPrefab = instance;

			});
		}

		static void LoadAsyncAudio(DeckItemKey deckItemKey)
		{
			AnimCeremonySoundPlayer.LoadAsyncBGMAndSE(deckItemKey);
		}

		public static CeremonyKey GetKey(DeckId deckId)
		{
			// Card ceremonies are shared across decks, so they don't need a deck match.
			if (_next.Type == CeremonyType.Card)
			{
				return _next;
			}

			// キャッシュのキーのデッキと一致しなければもう一度サンプリング
			if (_next.DeckId == deckId)
			{
				return _next;
			}

			SampleAndPreload(deckId);
			return _next;
		}

		static GameObject LoadEffectPrefab(CeremonyKey next)
		{
			var effect = R.DeckLoad.Ceremony(next);
			if (effect == null) return null;

			var cache = R.DeckCache.Load(next.DeckId);
			return cache.LoadGAF(effect.Prefab.PrefabPath);
		}

		public static GameObject GetEffectPrefab(CeremonyKey next)
		{
			if (_next != next)
			{
				return LoadEffectPrefab(next);
			}

			if (_effectPrefab == null)
			{
				_effectPrefab = LoadEffectPrefab(next);

				// 実行中の非同期ロードを無効にするため _lastRequestId を進める
				_lastRequestId++;
			}
			return _effectPrefab;
		}
	}
}
