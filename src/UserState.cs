/*
 * Loads and saves the whole local player state as one JSON file. UserStateManager owns a fixed
 * list of IUserState parts and writes each one under its SerialKey. On load, a part whose object
 * is missing falls back to its defaults, and a 1.2.0 migration then fills in a money statistic and
 * gallery markers. UserStateLocal reads the save file and restores SyncInfo, migrating it from old
 * PlayerPrefs keys when the file has no SyncInfo entry, and then loads the parts. Saving adds
 * SyncInfo to the object before writing and removes the legacy keys after the first save that
 * follows such a migration.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Solitaire
{
  public static class UserStateManager
  {
    #region Manager

    static readonly IUserState[] _states;
    static UserStateManager()
    {
      // Parts are serialized and loaded in this order. Each SerialKey must be unique, or a later
      // part overwrites an earlier part's JSON in Serialize.
      _states = new IUserState[]
      {
        new WalletUserState(),
        new MyDeckUserState(),
        new StatDBUserState(),
        new AchievementUserStateForSave(),
        new DailyBonusUserState(),
        new GalleryUserState(),
        new MiscUserState(),
      };
    }

    public static JObject Serialize()
    {
      var serDe = new JObject();
      foreach (var state in _states)
      {
        serDe[state.SerialKey] = state.Serialize();
      }

      return serDe;
    }

    public static void Load(JObject data)
    {
      foreach (var state in _states)
      {
        // as JObject gives null both when the key is missing and when it holds a non-object value,
        // so either case resets that part to its defaults.
        var stateData = data[state.SerialKey] as JObject;
        if (stateData != null)
        {
          state.Load(stateData);
        }
        else
        {
          Debug.LogError("no json object for key: " + state.SerialKey);
          state.LoadDefault();
        }
      }

      // This runs after every part is loaded because it reads StatDB, Wallet, MyDeck and
      // MyGallery.
      MigrateLegacyData_1_2_0();
    }

    public static void LoadDefault()
    {
      foreach (var state in _states)
      {
        state.LoadDefault();
      }

      // A fresh state seeds the earned-money total from the starting wallet balance, the same way
      // the migration does for saves that lack it.
      StatDB.Total.Set(StatId.MoneyEarnTotal, (int)Wallet.Money);
    }

    //============================================================================
    // migrations
    //============================================================================

    static void MigrateLegacyData_1_2_0()
    {
      // StatDB.Total に MoneyEarnTotal が常に存在する様に
      int dummy;
      // Get returning false means the stat was never set, which marks a save from before this
      // migration. Once the stat is set, this block does not run again.
      var needsMigration = !StatDB.Total.Get(StatId.MoneyEarnTotal, out dummy);
      if (needsMigration)
      {
        StatDB.Total.Set(StatId.MoneyEarnTotal, (int)Wallet.Money);

        // Gallery
        foreach (var db in MyDeck.Each())
        {
          if (db.IsAllCollected())
          {
            MyNewMarkers.GalleryUnlock.Mark((DeckId)db);

            // Only the frame at the deck's current gallery progress is marked, and only if that
            // frame is still empty.
            var nextProgress = MyGallery.FindOnProgress((DeckId)db);
            var frameKey = new GalleryFrameKey((DeckId)db, nextProgress);
            if (MyGallery.IsEmpty(frameKey))
            {
              MyNewMarkers.GalleryFrame.Mark(frameKey);
            }
          }
        }
      }
    }
    #endregion
  }

  public static class UserStateLocal
  {
    /// <summary>
    /// Set when the loaded file had no SyncInfo entry, so the next save knows to delete the legacy
    /// PlayerPrefs keys.
    /// </summary>
    static bool _wasLoadedFrom1_0_0;

    //============================================================================
    // local load and save
    //============================================================================
    public static void Load()
    {
      JObject data;

      // If the file does not load, SyncInfo and every part fall back to their defaults.
      if (JsonHelper.LoadFromFile(PerPath.GetUserSavePath(), out data, false))
      {
        LoadSyncInfo(data);
        UserStateManager.Load(data);
      }
      else
      {
        SyncInfo.LoadDefault();
        UserStateManager.LoadDefault();
      }
    }
    static void LoadSyncInfo(JObject serDe)
    {
      var syncInfoData = serDe["SyncInfo"];
      if (syncInfoData != null)
      {
        _wasLoadedFrom1_0_0 = false;
        SyncInfo.Load(syncInfoData as JObject);
      }
      else
      {
        _wasLoadedFrom1_0_0 = true;

        SyncInfo.MigrateLegacyData_1_0_0();
      }
    }
    public static void SaveOnlyJson(JObject serDe)
    {
      // SyncInfo shares the save object with the parts under "SyncInfo"; LoadSyncInfo checks this
      // entry to tell current saves from 1.0.0 ones.
      serDe["SyncInfo"] = SyncInfo.Save();

      var path = PerPath.GetUserSavePath();
      var json = JsonHelper.Serialize(serDe);
      FileHelper.SafeSave(path, json, false);

      // The legacy keys are removed only after the save call, and only once, because the flag is
      // cleared first.
      if (_wasLoadedFrom1_0_0)
      {
        _wasLoadedFrom1_0_0 = false;
        SyncInfo.RemoveLegacyData_1_0_0();
      }
    }
    public static void Save()
    {
      SaveOnlyJson(UserStateManager.Serialize());
    }
  }
}
