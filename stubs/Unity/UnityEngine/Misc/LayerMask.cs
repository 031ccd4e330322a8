// Stand-in for Unity's UnityEngine.LayerMask (Unity's built-in layer names).
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(_names, layerName);
	}
}
