/*
 * Static holder of the integer key-value table; it loads on first use, and DB reloads it if it is
 * null.
 */
using UnityEngine;


namespace Solitaire
{
	public static class KeyInt
	{
		static KeyValueDB _db;


		static KeyInt()
		{
			Load();
		}

		public static KeyValueDB DB { get { if( _db == null ) Load();  return _db; } }


		public static void Setup()
		{
		}

		public static void Load()
		{
			_db = R.IntValue.LoadKeyInt();
		}
	}
}
