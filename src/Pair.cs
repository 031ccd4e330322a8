/*
 * Plain two-field value struct with a factory that infers its generic types.
 */
using UnityEngine;

namespace Solitaire {
	public struct Pair<T, U> {
		public T A;
		public U B;
		public Pair(T a, U b) {
			this.A = a;
			this.B = b;
		}
	}

	public static class PairHelper {
		public static Pair<A, B> Make<A, B>(A a, B b) {
			return new Pair<A, B>(a, b);
		}
	}
}
