/*
 * Extension helpers used across the game for ints, floats, strings, arrays, sequences and
 * delegates. Most sequence helpers walk the source once with foreach and stop early where they
 * can. ToArraySlow and TryRandom build on other helpers here: CountSlow, ToList and the filtering
 * Select. TryRandom also calls Empty and Random from CollectionExtensionMethod. Random choices
 * come from UnityEngine.Random, so they follow Unity's global random state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
namespace Solitaire {
	public static class CSharpExtensionMethods {
		//--------------------------------------------------
		// Int
		//--------------------------------------------------
		public static bool IsEven(this int thiz) { return thiz%2 == 0; }
		/// <summary>
		/// Compares with zero instead of one, so negative odd numbers count as odd too, since for
		/// example -3 % 2 is -1.
		/// </summary>
		public static bool IsOdd(this int thiz) { return thiz%2 != 0; }
		public static int RandomLessIndex(this int thiz) {
			// Unity's int Range excludes the upper bound, so the result is in [0, thiz-1].
			return UnityEngine.Random.Range(0, thiz);
		}
		public static int IncRepeat(this int thiz, int len) {
			// Steps an index forward and wraps it to 0 at the end, e.g. 4.IncRepeat(5) gives 5 % 5
			// = 0.
			return (thiz+1) % len;
		}
		public static int ClampIE(this int thiz, int min, int max) {
			// include min, exclude max
			if(thiz >= max) { return max-1; }
			else if(thiz < min) { return min; }
			// Example: 7.ClampIE(0, 5) gives 4 and -2.ClampIE(0, 5) gives 0.
			return thiz;
		}
		public static int ClampIndex(this int thiz, int max) {
			// index [0, max-1]
			return thiz.ClampIE(0, max);
		}
		
		//--------------------------------------------------
		// Float
		//--------------------------------------------------
		public static bool RoughEquals(this float thiz, float other, float epsilon) {
			// The test is strict, so a difference exactly equal to epsilon does not count as
			// equal.
			return Mathf.Abs(thiz - other) < epsilon;
		}
		//--------------------------------------------------
		// Char
		//--------------------------------------------------
		public static char ToNumChar(this int thiz) {
			// Shifts from the '0' code point, so 7 gives '7'; only values 0 to 9 give digit
			// characters.
			return (char)((thiz) + (int)'0');
		}
		
		//--------------------------------------------------
		// String
		//--------------------------------------------------
		public static string Format(this string thiz, params object[] args) {
			return string.Format(thiz, args);
		}
		
		//--------------------------------------------------
		// Array
		//--------------------------------------------------
		public static bool Contains<T>(this T[] thiz, T val) {
			// Array.IndexOf returns -1 when there is no match, so an empty array gives false.
			return Array.IndexOf(thiz, val) != -1;
		}

		/// <summary>
		/// Fisher-Yates shuffle in place, working backwards so that each slot i is swapped with a
		/// random slot in [0, i].
		/// </summary>
		public static void Shuffle<T>(this T[] thiz) {
			for(int i = thiz.Length-1 ; i > 0 ; i--) {
				// Range's upper bound is exclusive, so i + 1 lets an element stay where it is.
				int ri = UnityEngine.Random.Range(0, i + 1);
				T v = thiz[i];
				thiz[i] = thiz[ri];
				thiz[ri] = v;
			}
		}
		//--------------------------------------------------
		// IEnumerable
		//--------------------------------------------------
		public static T FirstOrDefault<T>(this IEnumerable<T> thiz) {
			// for linq.First
			foreach(T item in thiz) {
				return item;
			}
			// Reached only when the sequence yields nothing.
			return default(T);
		}
		public static bool Contains<T>(this IEnumerable<T> thiz, Predicate<T> condition) {
			foreach(T item in thiz) {
				if(condition(item)) {
					return true;
				}
			}
			return false;
		}
		public static bool Find<T>(this IEnumerable<T> thiz, Predicate<T> condition, out T found) {
			foreach(T item in thiz) {
				if(condition(item)) {
					found = item;
					return true;
				}
			}
			// The out parameter has to be assigned on the miss path as well, so it gets
			// default(T).
			found = default(T);
			return false;
		}
		public static T FindOrDefault<T>(this IEnumerable<T> thiz,
										 Predicate<T> condition,
										 T defaultValue = default(T)) {
			T ret;
			return thiz.Find(condition, out ret) ? ret : defaultValue;
		}
		/// <summary>
		/// Walks the whole enumerator to count items, so it costs a full pass even for collections
		/// that already know their size.
		/// </summary>
		public static int CountSlow<T>(this IEnumerable<T> thiz) {
			int ret = 0;
			var en = thiz.GetEnumerator();
			while(en.MoveNext()) {
				++ret;
			}
			return ret;
		}
		public static T[] ToArraySlow<T>(this IEnumerable<T> thiz) {
			// The source is enumerated twice, once to count and once to copy, so it must yield the
			// same items both times or the fill can overrun or leave gaps.
			T[] ret = new T[thiz.CountSlow()];
			int idx = 0;
			foreach(T item in thiz) {
				ret[idx++] = item;
			}
			return ret;
		}
		public static T[] ToArraySlow<T>(this IEnumerable<T> thiz, Predicate<T> pred) {
			return thiz.ToList(pred).ToArray();
		}
		public static List<T> ToList<T>(this IEnumerable<T> thiz) {
			return new List<T>(thiz);
		}
		public static List<T> ToList<T>(this IEnumerable<T> thiz, Predicate<T> pred) {
			var ret = new List<T>();
			foreach(T item in thiz) {
				if(pred(item)) {
					ret.Add(item);
				}
			}
			return ret;
		}
		public static Dictionary<K, V> ToDict<T, K, V>(this IEnumerable<T> thiz,
													   Func<T, K> makeKey, Func<T, V> makeValue) {
			var ret = new Dictionary<K, V>();
			foreach(var item in thiz) {
				// Uses the indexer rather than Add, so a repeated key overwrites the earlier value
				// instead of throwing.
				ret[makeKey(item)] = makeValue(item);
			}
			return ret;
		}
		public static Dictionary<K, V> ToDict<T, K, V>(this IEnumerable<T> thiz,
													   Func<T, V, K> makeKey, Func<T, V> makeValue) {
			var ret = new Dictionary<K, V>();
			foreach(var item in thiz) {
				V value = makeValue(item);
				// The value is built first so that the key function can derive the key from it.
				ret[makeKey(item, value)] = value;
			}
			return ret;
		}
		public static List<T> ToReversedList<T>(this IEnumerable<T> thiz) {
			var ret = thiz.ToList();
			ret.Reverse();
			return ret;
		}
		public static void Do<T>(this IEnumerable<T> thiz, Action<T> action) {
			foreach(var val in thiz) {
				action(val);
			}
		}
		/// <summary>
		/// Takes IList and indexes it, re-reading Count on each pass, and stops at the first
		/// element the predicate accepts.
		/// </summary>
		public static bool Any<T>(this IList<T> thiz, Func<T, bool> pred) {
			for(int i = 0 ; i != thiz.Count ; i++) {
				if(pred(thiz[i])) { return true; }
			}
			return false;
		}
		public static bool All<T>(this IEnumerable<T> thiz, Func<T, bool> pred) {
			foreach(var item in thiz) {
				if(!pred(item)) { return false; }
			}
			return true;
		}
		/// <summary>
		/// Filters lazily, despite the name: it yields only the elements that pass filter, and only
		/// as the result is enumerated.
		/// </summary>
		public static IEnumerable<T> Select<T>(this IEnumerable<T> thiz,
											   Predicate<T> filter) {
			foreach(T elem in thiz) {
				if(filter(elem)) {
					yield return elem;
				}
			}
		}
		public static IEnumerable<U> Convert<T, U>(this IEnumerable<T> thiz,
												   Func<T, U> convert) {
			foreach(T e in thiz) {
				yield return convert(e);
			}
		}
		/// <summary>
		/// Filters the sequence, collects the matches into a list, then returns one of them chosen
		/// at random.
		/// </summary>
		public static T TryRandom<T>(this IEnumerable<T> thiz,
									 Predicate<T> filter) where T : class {
			// try select random value
			// return null if items is empty
			List<T> list = thiz.Select(filter).ToList();
			if(list.Empty()) {
				return null as T;
			}
			return list.Random();
		}
		/// <summary>
		/// Lazy cross product that yields outer-major order; other is enumerated again for every
		/// element of thiz, e.g. {1,2} with {x,y,z} gives (1,x),(1,y),(1,z),(2,x)...
		/// </summary>
		public static IEnumerable<Pair<T, U>> Combinate<T, U>(this IEnumerable<T> thiz,
															  IEnumerable<U> other) {
			foreach(T a in thiz) {
				foreach(U b in other) {
					yield return new Pair<T, U>() { A = a, B = b };
				}
			}
		}
		//--------------------------------------------------
		// String 
		//--------------------------------------------------
		public static string ConcatAsString<T>(this IEnumerable<T> thiz, string delim = ", ") {
			var ret = string.Empty;
			foreach(var item in thiz) {
				ret += item.ToString() + delim;
			}
			// Strips the trailing delimiter, e.g. [1,2] gives "1, 2, " and then "1, 2". Max keeps
			// an empty input as "" instead of a negative length.
			return ret.Substring(0, Math.Max(0, ret.Length - delim.Length));
		}
		public static string ConcatAsString<T>(this IEnumerable<T> thiz,
												Action<System.Text.StringBuilder, T> build) {
			var ret = new System.Text.StringBuilder();
			foreach(var item in thiz) {
				build(ret, item);
			}
			return ret.ToString();
		}
		
		//--------------------------------------------------
		// Delegates
		//--------------------------------------------------
		public static void CheckAndCall(this Action thiz) {
			// Invoking a null delegate would throw, so the call is skipped when nothing is
			// assigned.
			if(thiz != null) { thiz(); }
		}
		public static void CheckAndCall<T1>(this Action<T1> thiz, T1 p1) {
			if(thiz != null) { thiz(p1); }
		}
		public static void CheckAndCall<T1, T2>(this Action<T1, T2> thiz, T1 p1, T2 p2) {
			if(thiz != null) { thiz(p1, p2); }
		}
		public static void CheckAndCall<T1, T2, T3>(this Action<T1, T2, T3> thiz, T1 p1, T2 p2, T3 p3) {
			if(thiz != null) { thiz(p1, p2, p3); }
		}
		public static bool IsEmpty(this string thiz) {
			// Reads Length directly, so thiz must not be null.
			return thiz.Length == 0;
		}
		public static void AssignAndClear(this System.Text.StringBuilder thiz, out string target) {
			target = thiz.ToString();
			// Setting Length to 0 empties the builder so it can be reused after its text has been
			// handed out.
			thiz.Length = 0;
		}

	}
}
