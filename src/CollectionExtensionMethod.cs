/*
 * Extension helpers for ICollection, IList, arrays, IDictionary and Queue: emptiness checks, index
 * clamping and wrapping, popping, removal by predicate, random picks, uniqueness checks and
 * dictionary lookups with fallbacks. Index helpers use ClampIE from CSharpExtensionMethods. Random
 * picks use UnityEngine.Random. Pop and PopFront log a warning on an empty list instead of
 * throwing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Solitaire {
	public static class CollectionExtensionMethod {
		public static bool Empty<T>(this ICollection<T> thiz) {
			return thiz.Count == 0;
		}
		public static bool NotEmpty<T>(this ICollection<T> thiz) {
			return !Empty(thiz);
		}

		// List
		public static T Clamp<T>(this IList<T> thiz, int idx) {
			// Indexing an empty list has no valid result, so this throws before clamping.
			if(Empty(thiz)) {
				throw new Exception("list empty");
			}
			// Clamps to [0, Count-1], e.g. idx 10 on a 3-item list gives item 2 and idx -4 gives
			// item 0.
			return thiz[idx.ClampIE(0, thiz.Count)];
		}
		public static T Repeat<T>(this T[] thiz, int idx) {
			// x % z = (y * k) + n (y = z, 0 <= n < z)
			// (x + z) % z == n
			if(thiz.Empty()) {
				throw new Exception("empty");
			}
			// For non-negative indices a plain modulo wraps, e.g. idx 7 on a 3-item array gives
			// item 1.
			if(idx >= 0) {
				return thiz[idx % thiz.Length];
			}
			
			// C# % keeps the sign of the dividend, so negative idx gives n in (-Length, 0] and
			// needs shifting into range.
			int n = idx % thiz.Length;
			if(n == 0) {
				return thiz[0];
			}
			// Example with Length 3: idx -1 gives n = -1 and item 2; idx -3 gives n = 0, which is
			// handled above as item 0.
			return thiz[n + thiz.Length];
		}

		public static T[] ToArray<T>(this ICollection<T> thiz) {
			T[] ret = new T[thiz.Count];
			int idx = 0;
			foreach(T item in thiz) {
				ret[idx++] = item;
			}
			return ret;
		}
		public static T LastOrDefault<T>(this IList<T> thiz, T defaultValue = default(T)) {
			return thiz.NotEmpty() ? thiz[thiz.Count-1] : defaultValue;
		}
		public static void AddRangeSlow<T>(this ICollection<T> thiz, IEnumerable<T> items) {
			foreach(var item in items) {
				thiz.Add(item);
			}
		}
		/// <summary>
		/// Removes only the first matching element. Because it returns right after RemoveAt, the
		/// cached len never goes stale.
		/// </summary>
		public static bool Remove<T>(this IList<T> thiz, Predicate<T> pred) {
			int len = thiz.Count;
			for(int i = 0 ; i != len ; i++) {
				if(!pred(thiz[i])) { continue; }
				thiz.RemoveAt(i);
				return true;
			}
			return false;
		}
		public static void RemoveLast<T>(this IList<T> thiz) {
			if(thiz.NotEmpty()) {
				thiz.RemoveAt(thiz.Count-1);
			}
		}

		/// <summary>
		/// Scans from the end, so it removes the last match.
		/// </summary>
		public static bool RemoveLast<T>(this IList<T> thiz, Predicate<T> pred) {
			for(int i = thiz.Count-1 ; i >= 0 ; i--) {
				if(!pred(thiz[i])) { continue; }
				thiz.RemoveAt(i);
				return true;
			}
			return false;
		}

		public static void Append<T>(this IList<T> thiz, IList<T> other) {
			foreach(T item in other) {
				thiz.Add(item);
			}
		}
		public static T PopFront<T>(this IList<T> thiz) {
			if(thiz.Empty()) {
				Debug.LogWarning("List is Empty!");
				return default(T);
			}
			
			T ret = thiz[0];
			// Removing at index 0 shifts the remaining items of a List, so this costs more than
			// Pop.
			thiz.RemoveAt(0);
			return ret;
		}
		public static T Pop<T>(this IList<T> thiz) {
			if(thiz.Empty()) {
				Debug.LogWarning("List is Empty!");
				return default(T);
			}
			T ret = thiz[thiz.Count-1];
			thiz.RemoveAt(thiz.Count-1);
			return ret;
		}
		public static int RandomIndex<T>(this T[] thiz) {
			return UnityEngine.Random.Range(0, thiz.Length);
		}
		public static int RandomIndex<T>(this IList<T> thiz) {
			return UnityEngine.Random.Range(0, thiz.Count);
		}

		public static T Random<T>(this T[] thiz) {
			// RandomIndex returns 0 for an empty array, so the array must have at least one item.
			return thiz[thiz.RandomIndex()];
		}
		public static T Random<T>(this IList<T> thiz) {
			return thiz[thiz.RandomIndex()];
		}
		/// <summary>
		/// Pairwise O(n^2) check using object.Equals, which also treats two nulls as equal.
		/// </summary>
		public static bool AllUnique<T>(this IList<T> thiz) {
			for(int i = 0 ; i < thiz.Count ; i++) {
				T current = thiz[i];
				for(int j = i + 1 ; j < thiz.Count ; j++) {
					if(object.Equals(current, thiz[j])) {
						return false;
					}
				}
			}
			return true;
		}
		public static bool AllUnique<T>(this IList<T> thiz, Func<T, T, bool> isSame) {
			for(int i = 0 ; i < thiz.Count ; i++) {
				T current = thiz[i];
				for(int j = i + 1 ; j < thiz.Count ; j++) {
					T other = thiz[j];
					if(isSame(current, other)) {
						return false;
					}
				}
			}
			return true;
		}
		//--------------------------------------------------
		// IDictionary
		//--------------------------------------------------
		public static V GetOrDefault<K, V>(this IDictionary<K, V> thiz, K key, V defaultValue = default(V)) {
			V ret;
			bool found = thiz.TryGetValue(key, out ret);
			// Returns defaultValue only when the key is missing; a stored default value is still
			// returned as found.
			return !found ? defaultValue : ret;
		}
		public static V GetAndRemove<K, V>(this IDictionary<K, V> thiz, K key) where V : class {
			V ret;
			if(!thiz.TryGetValue(key, out ret)) {
				// A missing key gives null, which the class constraint allows.
				return null;
			}
			thiz.Remove(key);
			return ret;
		}
		public static V GetOrNew<K, V>(this IDictionary<K, V> thiz, K key) where V : class, new() {
			V ret;
			if(thiz.TryGetValue(key, out ret)) {
				return ret;
			}
			// On a miss, a new instance is stored under the key before it is returned, so later
			// calls get the same object.
			ret = new V();
			thiz[key] = ret;
			return ret;
		}
		public static Dictionary<K, V> ShallowClone<K, V>(this IDictionary<K, V> thiz) {
			// for Enumeration Invalid Exception
			return new Dictionary<K, V>(thiz);
		}
		public static void DoEachKey<K, V>(this IDictionary<K, V> thiz, Action<K> action) {
			foreach(K key in thiz.Keys) {
				action(key);
			}
		}
		public static void DoEachValue<K, V>(this IDictionary<K, V> thiz, Action<V> action) {
			foreach(V value in thiz.Values) {
				action(value);
			}
		}

		//--------------------------------------------------
		// Queue
		//--------------------------------------------------
		public static bool Empty<T>(this Queue<T> thiz) { return thiz.Count == 0; }
		public static bool NotEmpty<T>(this Queue<T> thiz) { return !thiz.Empty(); }
	}
}
