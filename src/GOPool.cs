/*
 * Holds one inactive GameObject per string key under a persistent "GOPool" object; pushing to a
 * used key replaces the stored object, and TryPull returns null for an unknown key, otherwise
 * takes the object through GetAndRemove and can reactivate it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
	public static class GOPool
	{
		static private Transform _parent;
		static private readonly Dictionary<string, GameObject> _cache;

		static GOPool()
		{
			_cache = new Dictionary<string, GameObject>();

			if (Application.isPlaying == false)
				return;

			var parent = new GameObject("GOPool");
			_parent = parent.transform;

			Object.DontDestroyOnLoad(parent);
		}

		static public GameObject TryPull(string key, bool activate)
		{
			if (_cache.ContainsKey(key) == false)
				return null;

			var go = _cache.GetAndRemove(key);

			if (activate)
				go.SetActive(true);

			return go;
		}

		static public void Push(string key, GameObject go)
		{
			_cache[key] = go;

			go.SetActive(false);
			go.transform.SetParent(_parent, false);
		}
	}
}
