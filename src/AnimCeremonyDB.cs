/*
 * Holds per-item delay and volume settings for ceremony animations, read from a deck's CSV grid
 * and cached per deck. AnimCeremonyDef stores each value as an integer in thousandths and exposes
 * it as a float. AnimCeremonyDB splits the rows into one DEFAULT_SOUND entry and a lookup by item
 * id. AnimCeremonyDBCache loads each deck's database once and hands back the same instance
 * afterwards. A lookup that misses logs an error and returns a fresh def with neutral values
 * instead of null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
  public class AnimCeremonyDef
  {
    public readonly string ItemId;
    public readonly int SoundDelayMilli;
    public readonly int AmbienceVolumeMilli;
    public readonly int SeVolumeMilli;
    public readonly int BgmVolumeMilli;

    /// <summary>
    /// Fallback def for ids with no row: no delay, and every volume at 1000, which the float
    /// properties turn into 1.0.
    /// </summary>
    public AnimCeremonyDef(string itemId)
    {
      this.ItemId = itemId;
      this.SoundDelayMilli = 0;
      this.AmbienceVolumeMilli = 1000;
      this.SeVolumeMilli = 1000;
      this.BgmVolumeMilli = 1000;
    }

    /// <summary>
    /// Columns are addressed through the members of C, and 0 or 1000 is passed to GetIntOrDefault
    /// as the default for the delay or for a volume.
    /// </summary>
    public AnimCeremonyDef(CSVRow row)
    {
      this.ItemId = row[C.ItemId];
      this.SoundDelayMilli = row.GetIntOrDefault(C.SoundDelayMilli, 0);
      this.AmbienceVolumeMilli = row.GetIntOrDefault(C.AmbienceVolumeMilli, 1000);
      this.SeVolumeMilli = row.GetIntOrDefault(C.SeVolumeMilli, 1000);
      this.BgmVolumeMilli = row.GetIntOrDefault(C.BgmVolumeMilli, 1000);
    }

    /// <summary>
    /// Each property divides by 1000, so a SoundDelayMilli of 1500 gives 1.5 and a volume of 700
    /// gives 0.7.
    /// </summary>
    public float SoundDelay => this.SoundDelayMilli / 1e3f;
    public float AmbienceVolume => this.AmbienceVolumeMilli / 1e3f;
    public float SeVolume => this.SeVolumeMilli / 1e3f;
    public float BgmVolume => this.BgmVolumeMilli / 1e3f;

    private enum C
    {
      ItemId, SoundDelayMilli, AmbienceVolumeMilli, SeVolumeMilli, BgmVolumeMilli,
    }
  }

  public class AnimCeremonyDB
  {
    public const string DefaultSoundId = "DEFAULT_SOUND";

    public readonly AnimCeremonyDef DefaultSound;
    private readonly Dictionary<string, AnimCeremonyDef> _dict;

    /// <summary>
    /// Empty database used when a deck has no grid: only DefaultSound is set, so Get finds nothing
    /// in it.
    /// </summary>
    public AnimCeremonyDB()
    {
      this.DefaultSound = new AnimCeremonyDef(DefaultSoundId);
      this._dict = new Dictionary<string, AnimCeremonyDef>();
    }

    private AnimCeremonyDB(CSVGrid grid)
    {
      this._dict = new Dictionary<string, AnimCeremonyDef>(grid.Count);

      foreach (var row in grid)
      {
        var def = new AnimCeremonyDef(row);

        // The DEFAULT_SOUND row goes to DefaultSound and is kept out of the dictionary, so Each
        // never yields it; for duplicate ids the later row overwrites the earlier one.
        if (def.ItemId == DefaultSoundId)
          this.DefaultSound = def;
        else
          this._dict[def.ItemId] = def;
      }

      // A grid without a default row still gets a neutral default, so DefaultSound is never null
      // after construction.
      if (this.DefaultSound == null)
        this.DefaultSound = new AnimCeremonyDef(DefaultSoundId);
    }

    public static AnimCeremonyDB Load(DeckId deckId)
    {
      var grid = R.DeckLoad.InGame(deckId).TryLoadAnimCeremoniesDef();

      // A missing grid is logged, and an empty database is returned instead of failing, so
      // playback still runs with neutral values.
      if (grid == null)
      {
        UnityEngine.Debug.LogError("no def for deckId: " + deckId);
        return new AnimCeremonyDB();
      }

      return new AnimCeremonyDB(grid);
    }

    public AnimCeremonyDef Get(string itemId)
    {
      var def = _dict.GetOrDefault(itemId);

      // A miss builds a def from the id without storing it, so each later miss for that id logs
      // and allocates again.
      if (def == null)
      {
        UnityEngine.Debug.LogError("def for itemId not found: " + itemId);
        def = new AnimCeremonyDef(itemId);
      }
      return def;
    }

    public IEnumerable<KeyValuePair<string, AnimCeremonyDef>> Each() { return _dict; }
  }

  public static class AnimCeremonyDBCache
  {
    /// <summary>
    /// One database per deck, filled lazily on first request; nothing in this class removes
    /// entries.
    /// </summary>
    private static readonly Dictionary<DeckId, AnimCeremonyDB> _cache;

    static AnimCeremonyDBCache()
    {
      _cache = new Dictionary<DeckId, AnimCeremonyDB>(16);
    }

    public static AnimCeremonyDB Load(DeckId deckId)
    {
      AnimCeremonyDB db;
      if (_cache.TryGetValue(deckId, out db))
      {
        return db;
      }

      // The empty fallback from a failed load is cached too, so a missing grid is logged only once
      // per deck.
      db = AnimCeremonyDB.Load(deckId);
      _cache[deckId] = db;
      return db;
    }
  }
}
