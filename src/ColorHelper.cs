/*
 * Converts HTML-style color strings and packed 0xRRGGBB integers into Unity colors.
 */
using UnityEngine;

namespace Solitaire
{
    public static class ColorHelper
    {
        public static Color ParseHtmlString(string str)
        {
            Color col = new Color();
            ColorUtility.TryParseHtmlString(str.Trim(), out col); //<- 透明度も効くので便利
            return col;
        }

        /// <summary>
        /// Bits above the low 24 are ignored and alpha is always opaque, so 0x336699 gives r 0x33,
        /// g 0x66 and b 0x99.
        /// </summary>
        public static Color32 ToColorFromHex(int hexVal)
        {
            var r = (byte) ((hexVal >> 16) & 0xFF);
            var g = (byte) ((hexVal >> 8) & 0xFF);
            var b = (byte) (hexVal & 0xFF);

            return new Color32(r, g, b, 0xFF);
        }
    }
}
