// Stand-in for Unity's UnityEngine.Texture2D (reads PNG sizes).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		readonly bool _mipmap;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			_mipmap = mipmap;
		}

		public int mipmapCount
		{
			get
			{
				if (!_mipmap)
					return 1;
				var count = 1;
				for (var size = System.Math.Max(width, height); size > 1; size >>= 1)
					count++;
				return count;
			}
		}

		/// <summary>
		/// Reads only PNG width and height; JPG data fails here, though Unity decodes both.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
				return false;
			width = ReadInt32BigEndian(data, 16);
			height = ReadInt32BigEndian(data, 20);
			return true;
		}

		static int ReadInt32BigEndian(byte[] data, int offset) =>
			data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
	}
}
