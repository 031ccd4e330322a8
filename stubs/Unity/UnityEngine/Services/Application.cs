// Stand-in for Unity's UnityEngine.Application (data folders from UNITY_PERSISTENT_DATA_PATH, quit, URLs, screenshots).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying => true;
		public static int targetFrameRate = -1;
		/// <summary>
		/// Fixed here; Unity returns the version from the player settings.
		/// </summary>
		public static string version => "1.0.0";
		/// <summary>
		/// Always English here; Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		/// <summary>
		/// Settable here, though Unity's is read-only.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Path.GetTempPath(), "UnityPersistentData", "Solitaire");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string temporaryCachePath
		{
			get
			{
				var path = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(persistentDataPath).TrimEnd('/', '\\')), "cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		public static void Quit()
		{
			Engine.Quit();
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

		// Nothing is drawn here, so the screenshot is a blank (white) PNG of the screen's size.
		public static void CaptureScreenshot(string filename)
		{
			var path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			int width = Screen.width, height = Screen.height;
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[width * 3 + 1];
				for (var i = 1; i < row.Length; i++)
					row[i] = 255;
				for (var y = 0; y < height; y++)
					z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			WriteChunk(png, "IHDR", new byte[] { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width, (byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 2, 0, 0, 0 });
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			File.WriteAllBytes(path, png.ToArray());
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			var chunk = new byte[data.Length + 4];
			for (var i = 0; i < 4; i++)
				chunk[i] = (byte)type[i];
			Array.Copy(data, 0, chunk, 4, data.Length);
			WriteUInt32(s, (uint)data.Length);
			s.Write(chunk, 0, chunk.Length);
			uint crc = 0xFFFFFFFF;
			foreach (var b in chunk)
			{
				crc ^= b;
				for (var k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteUInt32(s, crc ^ 0xFFFFFFFF);
		}

		static void WriteUInt32(Stream s, uint v)
		{
			s.WriteByte((byte)(v >> 24));
			s.WriteByte((byte)(v >> 16));
			s.WriteByte((byte)(v >> 8));
			s.WriteByte((byte)v);
		}
	}
}
