/*
 * Holds the access key, sync key, last login store id and two update flags that are saved
 * alongside the local state, plus the equipped deck. SyncInfo is static. Its static constructor
 * sets everything to empty, and Load, Save and the legacy migration replace or export the whole
 * set as one JSON object with short property names. Setting or deleting the access key raises
 * OnAccessKeyChanged, while the other setters raise nothing. UserEquip keeps the equipped deck in
 * a cached preference and raises OnDeckChanged with the new deck and then the previous one when it
 * changes.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Solitaire
{
  public static class SyncInfo
  {
    static SyncInfo()
    {
      // Before any Load, the properties start as empty strings and false flags rather than null.
      LoadDefault();
    }

    //============================================================================
    // access key
    //============================================================================
    public static string AccessKey { get; private set; }
    public static event Action OnAccessKeyChanged;

    //============================================================================
    // sync key
    //============================================================================
    public static string SyncKey { get; private set; }

    //============================================================================
    // store id
    //============================================================================
    public static string LastLoginStoreId { get; private set; }

    //============================================================================
    // remote sync
    //============================================================================
    public static bool NeedUpdateAtLeastOnce { get; private set; }
    /// <summary>
    /// InternalResolveNeedUpdate clears NeedUpdate. Once NeedUpdateAtLeastOnce is set, only Load,
    /// LoadDefault or the legacy migration reset it; Logout does not.
    /// </summary>
    public static bool NeedUpdate { get; private set; }


    //============================================================================
    // serializing
    //============================================================================
    public static void Load(JObject data)
    {
      // Properties missing from the JSON come back with default values, which are null strings and
      // false flags.
      var serDe = data.ToObject<SerDe>();

      AccessKey = serDe.AccessKey;
      SyncKey = serDe.SyncKey;
      LastLoginStoreId = serDe.LastLoginStoreId;
      NeedUpdateAtLeastOnce = serDe.NeedUpdateAtLeastOnce;
      NeedUpdate = serDe.NeedUpdate;
    }

    public static void LoadDefault()
    {
      AccessKey = string.Empty;
      SyncKey = string.Empty;
      LastLoginStoreId = string.Empty;
      NeedUpdateAtLeastOnce = false;
      NeedUpdate = false;
    }

    public static JObject Save()
    {
      var serDe = new SerDe
      {
        ClientVersion = Version.Client,
        AccessKey = AccessKey,
        SyncKey = SyncKey,
        LastLoginStoreId = LastLoginStoreId,
        NeedUpdateAtLeastOnce = NeedUpdateAtLeastOnce,
        NeedUpdate = NeedUpdate,
      };
      return JObject.FromObject(serDe);
    }

    struct SerDe
    {
      /// <summary>
      /// Changing these names makes Load miss the values in existing saves, leaving them null or
      /// false.
      /// </summary>
      [JsonProperty("V")]
      public string ClientVersion;
      [JsonProperty("A")]
      public string AccessKey;
      [JsonProperty("S")]
      public string SyncKey;
      [JsonProperty("SID")]
      public string LastLoginStoreId;
      [JsonProperty("U1")]
      public bool NeedUpdateAtLeastOnce;
      [JsonProperty("U")]
      public bool NeedUpdate;
    }

    /// <summary>
    /// Clears both keys and the store id and raises OnAccessKeyChanged through DeleteAccessKey, but
    /// leaves both update flags unchanged.
    /// </summary>
    public static void Logout()
    {
      DeleteAccessKey();
      SyncKey = string.Empty;
      LastLoginStoreId = string.Empty;
    }

    //============================================================================
    // access key
    //============================================================================
    public static bool IsLogined { get { return !string.IsNullOrEmpty(AccessKey); } }
    public static bool IsSameAccessKey(string accessKey) { return AccessKey == accessKey; }
    public static void SetAccessKey(string accessKey)
    {
      AccessKey = accessKey;
      // The event is raised even when the new key equals the old one.
      OnAccessKeyChanged.CheckAndCall();
    }
    public static void DeleteAccessKey()
    {
      AccessKey = string.Empty;
      OnAccessKeyChanged.CheckAndCall();
    }

    //============================================================================
    // sync key
    //============================================================================
    public static bool IsSameSyncKey(string syncKey) { return SyncKey == syncKey; }
    public static void SetSyncKey(string syncKey) { SyncKey = syncKey; }
    public static void DeleteSyncKey() { SyncKey = string.Empty; }
    /// <summary>
    /// Both keys must match; the == operator on strings is an ordinal comparison.
    /// </summary>
    public static bool IsSameAccessAndSyncKey(string accessKey, string syncKey) { return AccessKey == accessKey && SyncKey == syncKey; }

    //============================================================================
    // store id
    //============================================================================
    public static bool IsSameLastLoginStoreId(string storeId) { return storeId == LastLoginStoreId; }
    public static void SetLastLoginStoreId(string storeId) { LastLoginStoreId = storeId; }


    //============================================================================
    // remote sync
    //============================================================================
    public static void InternalSetNeedUpdate() { NeedUpdate = true; NeedUpdateAtLeastOnce = true; }
    public static void InternalSetNeedUpdateAtLeastOnce() { NeedUpdateAtLeastOnce = true; }
    public static void InternalResolveNeedUpdate() { NeedUpdate = false; }

    //============================================================================
    // migrations
    //============================================================================

    public static void MigrateLegacyData_1_0_0()
    {
      // Reads the values stored before the JSON save format. Missing string keys give empty
      // strings, and both flags are read with false as the default.
      AccessKey = PlayerPrefs.GetString("UserState_AccessKey");
      SyncKey = PlayerPrefs.GetString("UserState_SyncKey");
      LastLoginStoreId = PlayerPrefs.GetString("UserState_LastLoginStoreId");
      NeedUpdateAtLeastOnce = PrefHelper.GetBool("UserState_NeedUpdateAtLeastOnce", false);
      NeedUpdate = PrefHelper.GetBool("UserState_NeedUpdate", false);
    }

    /// <summary>
    /// UserStateLocal.SaveOnlyJson calls this only after the file save, so the legacy keys remain
    /// until the migrated values have been written.
    /// </summary>
    public static void RemoveLegacyData_1_0_0()
    {
      PlayerPrefs.DeleteKey("UserState_AccessKey");
      PlayerPrefs.DeleteKey("UserState_SyncKey");
      PlayerPrefs.DeleteKey("UserState_LastLoginStoreId");
      PlayerPrefs.DeleteKey("UserState_NeedUpdateAtLeastOnce");
      PlayerPrefs.DeleteKey("UserState_NeedUpdate");
    }
  }

  public static class UserEquip
  {
    /// <summary>
    /// The equipped deck is stored under a preference key and defaults to DeckId.Default.
    /// </summary>
    private static readonly PrefCacheEnum<DeckId> _deck = new PrefCacheEnum<DeckId>("UserSettings_EquipDeck", DeckId.Default);
    public static DeckId Deck { get { return _deck; } }
    public static bool IsNow(DeckId deckId) { return Deck == deckId; }

    public static event Action<DeckId, DeckId> OnDeckChanged;
    public static void SetDeck(DeckId newDeck)
    {
      // Setting the same deck again does nothing, so OnDeckChanged fires only when the deck
      // actually changes.
      if (_deck == newDeck) { return; }
      var prev = Deck;
      _deck.Set(newDeck);

      OnDeckChanged.CheckAndCall(newDeck, prev);
    }

    public static void Correct()
    {
      // Falls back only when the equipped deck is not owned and Default is owned. If neither is
      // owned, the equipped value is left as it is.
      if (!MyDeck.HasDeck(Deck) && MyDeck.HasDeck(DeckId.Default))
      {
        Debug.LogError("don't have deck, correct to Default: " + _deck.Get());
        SetDeck(DeckId.Default);
      }
    }
  }
}
