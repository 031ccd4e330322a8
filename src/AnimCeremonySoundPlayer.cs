/*
 * Builds the audio URLs for a ceremony's music and sound effect, and plays them with the delay and
 * volume from the deck's AnimCeremonyDB. Hardcode decides per deck whether the music is one shared
 * clip named bgm or a per-item clip named itemId_bgm, and whether an itemId_se clip exists at all.
 * LoadAsyncBGMAndSE preloads the same URLs that PlayBGMAndSE later plays, so both go through the
 * same helpers. PlayBGMAndSE fetches the cached database and passes it to the two play steps.
 */
namespace Solitaire
{
  public static class AnimCeremonySoundPlayer
  {
    private const string _subDir = "Sound/AnimCeremony";
    private const string _commonBGMClipName = "bgm";

    private static AudioUrl MakeUrl(string clipName, DeckId deckId)
    {
      return AudioUrl.FromDeck(clipName, deckId, _subDir);
    }

    /// <summary>
    /// Example: item star7 on a deck with special BGM gives clip star7_bgm, while every other deck
    /// uses the shared bgm clip.
    /// </summary>
    private static AudioUrl MakeUrlForBGM(DeckItemKey deckItemKey)
    {
      var deckId = deckItemKey.DeckId;

      if (false == Hardcode.HasSpecialBGM(deckId))
      {
        return MakeUrl(_commonBGMClipName, deckId);
      }

      var itemId = deckItemKey.ItemId;
      var bgmId = SB.Inst.Append(itemId).Append("_bgm").ToString();

      return MakeUrl(bgmId, deckId);
    }

    /// <summary>
    /// Keeps the settings aligned with MakeUrlForBGM: the shared clip takes the DEFAULT_SOUND row,
    /// and a per-item clip takes that item's row.
    /// </summary>
    private static AnimCeremonyDef GetPlayDefForBGM(this AnimCeremonyDB thiz, DeckItemKey deckItemKey)
    {
      var deckId = deckItemKey.DeckId;

      if (false == Hardcode.HasSpecialBGM(deckId))
      {
        return thiz.DefaultSound;
      }

      return thiz.Get(itemId: deckItemKey.ItemId);
    }

    /// <summary>
    /// Returns null for decks without per-item effects, and both callers treat null as nothing to
    /// load or play.
    /// </summary>
    private static AudioUrl TryMakeUrlForSE(DeckItemKey deckItemKey)
    {
      var deckId = deckItemKey.DeckId;

      if (false == Hardcode.HasSpecialSE(deckId))
      {
        return null;
      }

      var itemId = deckItemKey.ItemId;
      var seId = SB.Inst.Append(itemId).Append("_se").ToString();
      return MakeUrl(seId, deckId);
    }

    public static void LoadAsyncBGMAndSE(DeckItemKey deckItemKey)
    {
      var bgmUrl = MakeUrlForBGM(deckItemKey);
      SoundResourceManager.MusicVolatileDeck.LoadAsync(bgmUrl);

      var seUrl = TryMakeUrlForSE(deckItemKey);

      if (seUrl == null)
      {
        return;
      }

      SoundResourceManager.MusicVolatileDeck.LoadAsync(seUrl);
    }

    public static void PlayBGMAndSE(DeckItemKey deckItemKey)
    {
      // The database comes from the per-deck cache, so repeated ceremonies reuse one parsed grid.
      var cache = AnimCeremonyDBCache.Load(deckItemKey.DeckId);

      PlayBGM(deckItemKey, cache);
      PlaySE(deckItemKey, cache);
    }

    private static void PlayBGM(DeckItemKey deckItemKey, AnimCeremonyDB playDefDB)
    {
      #region BGM
      var bgmAudioUrl = MakeUrlForBGM(deckItemKey);
      var bgmDef = playDefDB.GetPlayDefForBGM(deckItemKey: deckItemKey);
      float bgmVol = bgmDef.BgmVolume;
      float bgmDelay = bgmDef.SoundDelay;

      SoundPlayer.PlayMusicFadeOnSceneLoadAfterDelay(bgmAudioUrl, bgmVol, bgmDelay);
      #endregion
    }

    private static void PlaySE(DeckItemKey deckItemKey, AnimCeremonyDB playDefDB)
    {
      #region SE
      var seAudioUrl = TryMakeUrlForSE(deckItemKey);

      if (seAudioUrl == null)
      {
        return;
      }

      var itemId = deckItemKey.ItemId;
      // There is no DEFAULT_SOUND fallback here: an item missing from the grid logs an error and
      // plays with delay 0 and volume 1.
      var seDef = playDefDB.Get(itemId);
      var seVol = seDef.SeVolume;
      float seDelay = seDef.SoundDelay;

      // The effect goes through the same delayed music call as the BGM and shares the row's
      // SoundDelay, so both start together.
      SoundPlayer.PlayMusicFadeOnSceneLoadAfterDelay(seAudioUrl, seVol, seDelay);
      #endregion
    }

    private static class Hardcode
    {
      /// <summary>
      /// A deck listed in neither group logs an error and is treated as having per-item music,
      /// which means a URL for itemId_bgm is built for it.
      /// </summary>
      public static bool HasSpecialBGM(DeckId deckId)
      {
        switch (deckId)
        {
          case DeckId.Default:
          case DeckId.Forest:
          case DeckId.Library:
          case DeckId.Ocean:
          case DeckId.Space:
            return true;

          case DeckId.Flower:
          case DeckId.HotDog:
          case DeckId.Night:
          case DeckId.Penguin:
          case DeckId.SnowTown:
            return false;
        }

        UnityEngine.Debug.LogError("undefined music for: " + deckId);
        return true;
      }

      public static bool HasSpecialSE(DeckId deckId)
      {
        switch (deckId)
        {
          case DeckId.Forest:
          case DeckId.HotDog:
          case DeckId.Library:
          case DeckId.Night:
          case DeckId.Ocean:
          case DeckId.Penguin:
          case DeckId.Space:
          case DeckId.SnowTown:
            return true;

          case DeckId.Default:
          case DeckId.Flower:
            return false;
        }

        // Decks missing from both lists fall back to the BGM answer, which itself logs and returns
        // true for them.
        return HasSpecialBGM(deckId);
      }

    }
  }
}
