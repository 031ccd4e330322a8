/*
 * Holds integer game statistics in three shared databases: a total and one for each draw rule.
 * Each database keeps plain counters in _stats, plus computed CustomStatItem entries that are
 * chosen by database type. Get looks in the plain counters first and then in the custom items.
 * Every public Set path ends in AchievementProcessor.AfterStatDBChange. Load and Save move only
 * the plain counters through StatDBIO as Base64 strings inside a JObject.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Solitaire {
	// stat db for storing and processing stats
	public class StatDB {
		readonly Dictionary<StatId, int> _stats;
		readonly Dictionary<StatId, CustomStatItem> _customStats;
		readonly StatDBType _dbType;

		static StatDB() {
			// Creates empty databases up front so that Total, OneCard and ThreeCard are usable
			// before any Load.
			Total = new StatDB(StatDBType.Total);
			OneCard = new StatDB(StatDBType.OneCard);
			ThreeCard = new StatDB(StatDBType.ThreeCard);
		}
		public StatDB(StatDBType dbType) {
			_dbType = dbType;
			_stats = new Dictionary<StatId, int>();
			_customStats = new Dictionary<StatId, CustomStatItem>();
			RegisterCustomStats();
		}
		public StatDB(StatDBType dbType, string encoded) {
			_dbType = dbType;
			_stats = StatDBIO.Decode(encoded);
			_customStats = new Dictionary<StatId, CustomStatItem>();
			RegisterCustomStats();
		}


		//--------------------------------------------------
		// Singleton access for old codes
		//--------------------------------------------------
		public static StatDB Total { get; private set; }
		public static StatDB OneCard { get; private set; }
		public static StatDB ThreeCard { get; private set; }
		public static StatDB Rule(DrawRule rule) {
			// Any rule that is not a one-card draw maps to ThreeCard.
			return rule.Is1() ? OneCard : ThreeCard;
		}
		public static StatDB Get(StatDBType dbType) {
			switch(dbType) {
			case StatDBType.Total: return Total;
			case StatDBType.OneCard: return OneCard;
			case StatDBType.ThreeCard: return ThreeCard;
			default:
				Debug.LogError("unknown db type: "+dbType);
				return Total;
			}
		}
		public static void Load(JObject data) {
			if(data != null) {
				// A missing key casts to a null string, which StatDBIO.Decode turns into an empty
				// database.
				Total = new StatDB(StatDBType.Total, (string)data["Total"]);
				OneCard = new StatDB(StatDBType.OneCard, (string)data["OneCard"]);
				ThreeCard = new StatDB(StatDBType.ThreeCard, (string)data["ThreeCard"]);
			}
			else {
				Debug.LogError("data is empty.");
				// With no data, the existing instances are cleared rather than replaced.
				StatDB.Reset();
			}
		}
		public static JObject Save() {
			JObject data = new JObject();
			// Only the plain counters are written; custom stat items are not part of the saved
			// data.
			data["Total"] = StatDBIO.Encode(Total._stats);
			data["OneCard"] = StatDBIO.Encode(OneCard._stats);
			data["ThreeCard"] = StatDBIO.Encode(ThreeCard._stats);
			return data;
		}
		public static void Reset() {
			Total.ResetAll();
			OneCard.ResetAll();
			ThreeCard.ResetAll();
		}

		// util
		public static IEnumerable<StatDB> GetBaseAndRule(DrawRule rule) {
			yield return Total;
			if(rule.Is1()) {
				yield return OneCard;
			}
			else if(rule == DrawRule.Three) {
				yield return ThreeCard;
			}
		}
		public static void IncBaseAndRule(DrawRule rule, StatId statId) {
			GetBaseAndRule(rule).Do(db => db.Inc(statId));
		}
		public static void ResetBaseAndRule(DrawRule rule, StatId statId) {
			GetBaseAndRule(rule).Do(db => db.Reset(statId));
		}

		//--------------------------------------------------
		// Custom Stats
		//--------------------------------------------------

		// custom stat item init
		void RegisterCustomStats() {
			if(_dbType == StatDBType.Total) {
				RegisterCustomStatsForTotalDB();
			}
			else {
				RegisterCustomStatsForPlayDB();
			}
		}
		void RegisterCustomStatsForTotalDB() {
			_customStats[StatId.RunningTime] = new CustomStatItemRunningTime();
			_customStats[StatId.Money] = new CustomStatItemMoney();
			_customStats[StatId.OwningDecks] = new CustomStatItemOwningDeck();
			_customStats[StatId.OwningPuzzles] = new CustomStatItemOwningPuzzles();
		}
		void RegisterCustomStatsForPlayDB() {
			// The item receives this database, so its value can depend on other stats stored here.
			_customStats[StatId.InGameAverageTime] = new CustomStatItemAverageTime(this);
		}

		//--------------------------------------------------
		// Primary API for stats handling
		//--------------------------------------------------
		public bool Get(StatId statId, out int value) {
			// Plain counters take precedence, so a custom item is consulted only when no plain
			// entry exists for the id.
			if(_stats.TryGetValue(statId, out value)) {
				return true;
			}
			CustomStatItem item;
			if(_customStats.TryGetValue(statId, out item)) {
				return item.Get(out value);
			}
			return false;
		}
		public int GetOrDefault(StatId statId, int defaultValue = 0) {
			int value;
			return Get(statId, out value) ? value : defaultValue;
		}
		void JustSet(StatId statId, int value) {
			// An id that already has a plain entry stays plain, even if a custom item is
			// registered for it.
			if(_stats.ContainsKey(statId)) {
				_stats[statId] = value;
				return;
			}

			CustomStatItem item;
			if(_customStats.TryGetValue(statId, out item)) {
				item.Set(value);
				return;
			}

			// An id with neither a plain entry nor a custom item becomes a new plain counter.
			_stats[statId] = value;
		}
		public void Set(StatId statId, int value) {
			JustSet(statId, value);
			AchievementProcessor.AfterStatDBChange(_dbType, statId);
		}
		public void Reset(StatId statId) {
			// Clears both the plain entry and any custom item, so the id reads as its custom value
			// or missing afterwards. No achievement notification is sent.
			_stats.Remove(statId);

			CustomStatItem item;
			if(_customStats.TryGetValue(statId, out item)) {
				item.Reset();
			}
		}
		public bool SetIf(StatId statId, int value, Func<int, bool> pred) {
			int cur;
			// A missing stat is always written. An existing one is written only when pred accepts
			// its current value.
			if(Get(statId, out cur) && !pred(cur)) {
				return false;
			}
			Set(statId, value);
			return true;
		}
		public bool SetIfLess(StatId statId, int value) {
			// Example: current 120, value 90 gives 90 < 120, so 90 is stored, as for a best-time
			// record.
			return SetIf(statId, value, cur => value < cur);
		}
		public bool SetIfGreater(StatId statId, int value) {
			return SetIf(statId, value, cur => value > cur);
		}

		bool FillIf(StatId statToSet, StatId statToCompare, Func<int, int, bool> pred) {
			int compareValue;
			// Logs a warning and writes nothing when the stat to copy from has no value.
			if(!this.Get(statToCompare, out compareValue)) {
				Debug.LogWarning("fill in target not exists - "+
								"statToSet: " + statToSet +
								", statToCompare: " + statToCompare);
				return false;
			}
			return SetIf(statToSet, compareValue,
						 cur => pred(cur, compareValue));
		}
		public bool FillIfLess(StatId statToSet, StatId statToCompare) {
			// Copies statToCompare into statToSet when the target is missing or larger, e.g.
			// target 50 and source 30 makes the target 30.
			return FillIf(statToSet, statToCompare, (cur, compareValue) => cur > compareValue);
		}
		public bool FillIfGreater(StatId statToSet, StatId statToCompare) {
			return FillIf(statToSet, statToCompare, (cur, compareValue) => cur < compareValue);
		}

		public int Add(StatId statId, int value) {
			// A missing stat counts as 0, so the first Add of 5 stores 5.
			int oldValue = GetOrDefault(statId);
			int newValue = oldValue + value;
			Set(statId, newValue);
			return newValue;
		}
		public int Inc(StatId statId) {
			return Add(statId, 1);
		}
		public int Dec(StatId statId) {
			return Add(statId, -1);
		}
		void ResetAll() {
			// Clears only the plain counters; custom stat items keep their own state.
			_stats.Clear();
		}
		public IEnumerable<KeyValuePair<StatId, int>> Each() {
			foreach(var kv in _stats) {
				yield return kv;
			}
			int value;
			foreach(var kv in _customStats) {
				// Custom items that report no value are left out of the enumeration.
				if(kv.Value.Get(out value)) {
					yield return new KeyValuePair<StatId, int>(kv.Key, value);
				}
			}
		}
	}
}
