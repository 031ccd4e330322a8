/*
 * Client version string, taken from Unity's Application.version.
 */
using UnityEngine;


namespace Solitaire
{
	public static class Version
	{
		public static string Client { get { return Application.version; } }	// C#(mobile)側バージョン
	}
}
