// Stand-in for Unity's UnityEngine.PlayerPrefs (kept in PlayerPrefs.json under Application.persistentDataPath, written on Save).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>
	/// Keys live in an in-memory store of three dictionaries, one per value type, loaded from the
	/// JSON file in the current persistent data folder. Unlike Unity, which also writes prefs when
	/// the app quits, the file changes only when Save is called. DeleteAll clears only memory until
	/// the next Save overwrites the file. A key holds one type at a time, because each Set removes
	/// the key from all three dictionaries first.
	/// </summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints = new Dictionary<string, int>();
			public Dictionary<string, float> Floats = new Dictionary<string, float>();
			public Dictionary<string, string> Strings = new Dictionary<string, string>();
		}

		static Store _store;
		static string _folder;

		static string FilePath => Path.Combine(_folder, "PlayerPrefs.json");

		static Store Current
		{
			get
			{
				var folder = Application.persistentDataPath;
				// The store is reloaded whenever persistentDataPath changes, for example when a
				// test points it at a new folder. Unsaved changes made under the old folder are
				// then dropped.
				if (_store == null || folder != _folder)
				{
					_folder = folder;
					_store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
				}
				return _store;
			}
		}

		public static bool HasKey(string key)
		{
			var s = Current;
			return s.Ints.ContainsKey(key) || s.Floats.ContainsKey(key) || s.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			var s = Current;
			s.Ints.Remove(key);
			s.Floats.Remove(key);
			s.Strings.Remove(key);
		}

		public static void DeleteAll()
		{
			_folder = Application.persistentDataPath;
			_store = new Store();
		}

		public static int GetInt(string key, int defaultValue = 0) => Current.Ints.TryGetValue(key, out var v) ? v : defaultValue;

		public static float GetFloat(string key, float defaultValue = 0f) => Current.Floats.TryGetValue(key, out var v) ? v : defaultValue;

		public static string GetString(string key, string defaultValue = "") => Current.Strings.TryGetValue(key, out var v) ? v : defaultValue;

		public static void SetInt(string key, int value)
		{
			// DeleteKey goes through Current, so the store is loaded before the next line writes
			// to _store directly.
			DeleteKey(key);
			_store.Ints[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			DeleteKey(key);
			_store.Floats[key] = value;
		}

		public static void SetString(string key, string value)
		{
			DeleteKey(key);
			_store.Strings[key] = value;
		}

		public static void Save()
		{
			var s = Current;
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(s, Formatting.Indented));
		}
	}
}
