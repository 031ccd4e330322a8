// Stand-in for Unity's UnityEngine.ColorUtility (HTML colour strings #RGB, #RGBA, #RRGGBB and #RRGGBBAA).
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 1f);
			if (string.IsNullOrEmpty(htmlString))
				return false;
			// Colour names such as red fail here, though Unity accepts them.
			if (htmlString[0] != '#')
				return false;
			var hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				var expanded = "";
				foreach (var c in hex)
					expanded += new string(c, 2);
				hex = expanded;
			}
			if (hex.Length != 6 && hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v))
				return false;
			if (hex.Length == 6)
				v = v << 8 | 0xFF;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}
	}
}
