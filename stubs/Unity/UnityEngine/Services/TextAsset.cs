// Stand-in for Unity's UnityEngine.TextAsset (a data file's bytes and its UTF-8 text without BOM).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; }

		internal TextAsset(byte[] bytes) => this.bytes = bytes;

		public string text => Decode(bytes);

		internal static string Decode(byte[] b)
		{
			var start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, start, b.Length - start);
		}

		public override string ToString() => text;
	}
}
