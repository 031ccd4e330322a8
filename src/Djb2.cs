/*
 * Computes the djb2 string hash (hash × 33 + char, seeded 5381) as a ulong, or its low 32 bits in
 * uppercase hex.
 */
namespace Solitaire
{
	public static class Djb2
	{
		static public ulong Hash(string str)
		{
			var hash = 5381UL;
			var len = str.Length;

			for (var i = 0; i != len; ++i)
			{
				var c = str[i];
				hash = ((hash << 5) + hash) + c;
			}
			return hash;
		}

		public static string HashUintStr(string str)
		{
			return ((uint)Hash(str)).ToString("X");
		}
	}
}
