// Stand-in for Unity's UnityEngine.SystemInfo (this machine; the device id is a GUID kept in the persistent data folder).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceName => Environment.MachineName;
		public static string deviceModel => "PC";
		public static string operatingSystem => RuntimeInformation.OSDescription;

		public static string deviceUniqueIdentifier
		{
			get
			{
				var path = Path.Combine(Application.persistentDataPath, "device_unique_identifier");
				if (File.Exists(path))
					return File.ReadAllText(path).Trim();
				var id = Guid.NewGuid().ToString("N");
				File.WriteAllText(path, id);
				return id;
			}
		}
	}
}
