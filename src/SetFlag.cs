/*
 * Set of integer keys that converts to bool through !_flags.Empty(); Set and TrySet both add, and
 * Remove and TryRemove both remove and report whether the key was present.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
	// ビットフラグのラッパー
	public class SetFlag
	{
		private readonly HashSet<int> _flags = new HashSet<int>();

		public SetFlag() { }

		void JustSet(int key) { _flags.Add(key); }
		public void TrySet(int key) { JustSet(key); }
		public void Set(int key) { JustSet(key); }

		bool JustRemove(int key) { return _flags.Remove(key); }
		public bool TryRemove(int key) { return JustRemove(key); }
		public bool Remove(int key) { return JustRemove(key); }

		public static implicit operator bool(SetFlag thiz) { return !thiz._flags.Empty(); }
	}
}
