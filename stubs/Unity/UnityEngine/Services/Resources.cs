// Stand-in for Unity's UnityEngine.Resources (data files under <app>/Resources load as TextAsset; engine assets load as null).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Only data files load. A path is tried with .csv, .txt, .json and then .bytes under the app's
	/// Resources folder, and the first file found becomes a TextAsset named after the last path
	/// segment. Any type TextAsset cannot be assigned to, such as Sprite or GameObject, loads as
	/// null here, whereas Unity would load that asset.
	/// </summary>
	public static class Resources
	{
		static readonly string[] _dataExtensions = { ".csv", ".txt", ".json", ".bytes" };

		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		static TextAsset LoadText(string path)
		{
			foreach (var ext in _dataExtensions)
			{
				var file = Path.Combine(Root, path + ext);
				if (File.Exists(file))
					return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		public static Object Load(string path) => LoadText(path);

		/// <summary>
		/// T must be TextAsset or one of its bases, such as Object; otherwise the result is null
		/// even when the file exists.
		/// </summary>
		public static T Load<T>(string path) where T : Object => typeof(T).IsAssignableFrom(typeof(TextAsset)) ? (T)(Object)LoadText(path) : null;

		/// <summary>
		/// The load happens at once, so the request is already done with its asset set, whereas
		/// Unity completes LoadAsync over later frames.
		/// </summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var found = new List<T>();
			var folder = Path.Combine(Root, path);
			// Only files directly in the folder are read, not its subfolders, and each keeps its
			// name without extension.
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(folder))
				foreach (var file in Directory.GetFiles(folder))
					if (Array.IndexOf(_dataExtensions, Path.GetExtension(file)) >= 0)
						found.Add((T)(Object)new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) });
			return found.ToArray();
		}
	}

	public class AsyncOperation
	{
		public bool isDone { get; protected set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; }

		internal ResourceRequest(Object asset)
		{
			this.asset = asset;
			isDone = true;
		}
	}

	public class AssetBundle : Object
	{
		/// <summary>
		/// Always empty in this stub, whereas Unity returns the named asset and its sub-assets from
		/// the bundle.
		/// </summary>
		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object => new T[0];
	}
}
