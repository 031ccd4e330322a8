/*
 * Loads an atlas's sprites from Resources or an AssetBundle into a dictionary keyed by sprite
 * name, for lookup by name or enumeration; the private constructor is reached only through the two
 * static loaders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
	public class AtlasSprites
	{
		readonly private Dictionary<string, Sprite> _sprites;

		AtlasSprites(Sprite[] sprites)
		{
			_sprites = new Dictionary<string, Sprite>(sprites.Length);
			for (var i = 0; i != sprites.Length; ++i)
			{
				var sprite = sprites[i];
				// A later sprite with the same name overwrites the earlier one, so Count can be
				// lower than the array length.
				_sprites[sprite.name] = sprite;
			}
		}

		public int Count { get { return _sprites.Count; } }
		public Sprite this[string name] { get { return Find(name); } }

		static void CheckSprites(Sprite[] sprites)
		{
		}

		static public AtlasSprites LoadFromResources(string path)
		{
			var sprites = Resources.LoadAll<Sprite>(@path);
			CheckSprites(sprites);


			return new AtlasSprites(sprites);
		}

		static public AtlasSprites LoadFromAssetBundle(AssetBundle assetBundle, string fileName)
		{
			var sprites = assetBundle.LoadAssetWithSubAssets<Sprite>(fileName);
			CheckSprites(sprites);

			return new AtlasSprites(sprites);
		}

		public Sprite Find(string name)
		{
			// Null, empty and unknown names all give null rather than an exception.
			if (string.IsNullOrEmpty(name))
				return null;

			Sprite sprite;
			if (_sprites.TryGetValue(name, out sprite) == false)
				return null;

			return sprite;
		}

		public IEnumerable<Sprite> Each() { return _sprites.Values; }
	}
}
