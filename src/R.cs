/*
 * Maps game features to paths under Unity's Resources folder and returns assets, parsed CSV
 * tables, new prefab instances, pooled objects or cached sprites, materials and sounds. Nested
 * static classes group the paths by screen or feature, and most of their members go through the
 * private helpers Load, LoadAndInstantiate, InstantiatePreloadedPrefab and PullOrPreloadPrefab.
 * Per-deck assets go through Deck, which builds every path under a deck-specific root, while
 * DeckCache keeps one Deck per DeckId so that the deck's own caches are reused. Each Preload
 * method hands its paths to ResourcePreload, and the matching Instantiate methods ask
 * ResourcePreload for those same paths.
 */
using System.Collections;
using System.Text;
using GAFInternal.Assets;
using GAFInternal.Core;
using UnityEngine;

namespace Solitaire {

	/// <summary>resource loader</summary>
	public static class R {
		/// <summary>
		/// Both CSV helpers prefix "DB/", so "economy" is read from "DB/economy"; they differ only
		/// in the boolean passed to CSVReader.FromResources.
		/// </summary>
		private static CSVGrid LoadCSVSimpleWithDebugFallback(string path) => CSVReader.FromResources("DB/" + path, true);
		private static CSVGrid LoadCSVWithDebugFallback(string path) => CSVReader.FromResources("DB/" + path, false);

		/// <summary>
		/// Missing assets are logged with their path and returned as null, and every caller below
		/// treats null as "not found".
		/// </summary>
		private static T Load<T>(string path) where T : Object {
			var res = Resources.Load<T>(path);
			if (res == null) {
				Debug.LogError("resource not found: " + path);
				return null;
			}
			return res;
		}

		/// <summary>
		/// Runs the coroutine on the Runner singleton, so static code with no MonoBehaviour of its
		/// own can start an async load; the call returns at once and onDone runs on a later frame.
		/// </summary>
		public static void LoadAsync<T>(string path, System.Action<T> onDone) where T : Object =>
			Singleton<Runner>.Inst.StartCoroutine(CoroutineLoadAsync(path, onDone));
		/// <summary>
		/// Polls once per end of frame until the request finishes; if nothing was found or the
		/// asset is not a T, the "as T" cast hands null to CheckAndCall.
		/// </summary>
		public static IEnumerator CoroutineLoadAsync<T>(string path, System.Action<T> onDone) where T : Object {
			var r = Resources.LoadAsync<T>(path);
			while (!r.isDone) {
				yield return CoroutineConst.WaitForEndOfFrame;
			}
			onDone.CheckAndCall(r.asset as T);
		}

		/// <summary>
		/// resourcesフォルダ以下のプレハブをインスタンス化。
		/// </summary>
		private static GameObject LoadAndInstantiate(string path) {
			// Returns null when the prefab is missing, and Load has already logged it; otherwise
			// each call creates a new instance.
			var prefab = Load<GameObject>(path);
			if (prefab == null) return null;
			return prefab.Instantiate();
		}
		/// <summary>
		/// Loads the prefab through its component type T, so the result is the T on the new
		/// instance.
		/// </summary>
		private static T LoadAndInstantiate<T>(string path) where T : Component {
			var prefab = Load<T>(path);
			if (prefab == null) return null;
			return prefab.Instantiate();
		}

		/// <summary>
		/// プリロード済みリソースをロードしてインスタンス化
		/// </summary>
		private static GameObject InstantiatePreloadedPrefab(string path) => Singleton<ResourcePreload>.Inst.InstantiatePrefab(path);
		/// <summary>
		/// The path must be one that a Preload method below has passed to ResourcePreload.Load,
		/// because these calls read from ResourcePreload, not from Resources directly.
		/// </summary>
		private static T InstantiatePreloadedPrefab<T>(string path) where T : Component => Singleton<ResourcePreload>.Inst.InstantiatePrefab<T>(path);
		/// <summary>
		/// ゲームオブジェクトプールから取得 / プリロード済みリソースからロードしてインスタンス化
		/// </summary>
		private static T PullOrPreloadPrefab<T>(string key, string path) where T : Component {
			// The pool is tried first under key, and only when it yields nothing is a new instance
			// made from the preloaded prefab; the HUD and UI callers pass one string as both key
			// and path, and their Push methods return instances under that same key.
			var go = GOPool.TryPull(key, false);
			if (go != null) return go.GetComponent<T>();
			return InstantiatePreloadedPrefab<T>(path);
		}

		/// <summary>
		/// CSV data tables
		/// </summary>
		public static class DB {

			/// <summary>
			/// Economy uses the other CSV helper, so its boolean passed to CSVReader.FromResources
			/// is false, unlike the tables below.
			/// </summary>
			public static CSVGrid LoadEconomy() => LoadCSVWithDebugFallback("economy");

			public static CSVGrid LoadGashaInitial() => LoadCSVSimpleWithDebugFallback("deck_gasha_initial");
			public static CSVGrid LoadDeckTheme() => LoadCSVSimpleWithDebugFallback("deck_theme");
			public static CSVGrid LoadDeckItem() => LoadCSVSimpleWithDebugFallback("deck_item");

			public static CSVGrid LoadAchievementGroup() => LoadCSVSimpleWithDebugFallback("achievement_group");
			public static CSVGrid LoadAchievementItem() => LoadCSVSimpleWithDebugFallback("achievement_item");
		}

		public static class IntValue {
			/// <summary>
			/// Any exception thrown while reading or wrapping the table is caught, and the caller
			/// gets an empty KeyValueDB instead.
			/// </summary>
			private static KeyValueDB Load(string path) {
				try {
					return new KeyValueDB(LoadCSVWithDebugFallback(path));
				} catch (System.Exception) {
					return new KeyValueDB();
				}
			}
			public static KeyValueDB LoadKeyInt() => Load("key_int");
		}
		
		/// <summary>
		/// resourcesフォルダ以下のdealDBから.binを取得
		/// </summary>
		public static class Deal {

			public static CSVGrid LoadCustom() => LoadCSVSimpleWithDebugFallback("deal_custom");

			private const string _pathOneCard = "DealDB/winning_1";
			private const string _pathThreeCard = "DealDB/winning_3";

			/// <summary>
			/// The ?. yields null bytes when the TextAsset is missing, after Load has logged the
			/// path.
			/// </summary>
			public static byte[] LoadOneCard() => Load<TextAsset>(_pathOneCard)?.bytes;
			public static byte[] LoadThreeCard() => Load<TextAsset>(_pathThreeCard)?.bytes;
		}

		/// <summary>resourcesフォルダ以下の Deck/ 内データのロード</summary>
		public class Deck {

			/// <summary>
			/// The values below are fixed per deck at construction; the sub-loaders read _id, _name
			/// and _nameLower through their back-reference.
			/// </summary>
			private readonly DeckId _id;
			private readonly string _name;
			private readonly string _nameLower;
			private readonly string _resourcesRoot;
			private readonly int _resourcesRootLen;
			/// <summary>
			/// A path buffer that always starts with _resourcesRoot; GetPath and LoadAtlas cut it
			/// back to _resourcesRootLen before appending, so each call reuses the buffer instead
			/// of building the root again.
			/// </summary>
			private readonly StringBuilder _p = new StringBuilder(128);

			/// <summary>in-game features</summary>
			public readonly InGameLoader InGame;

			/// <summary>deck set-up page's UIAtlas</summary>
			public readonly UIAtlasLoader UIAtlas;

			/// <summary>deck set-up page's UI</summary>
			public readonly UILoader UI;

			/// <summary>
			/// The sub-loaders receive this Deck so they can reach its private fields and path
			/// helpers.
			/// </summary>
			private Deck(DeckId deckId) {
				_id = deckId;
				_name = DeckIdHelper.Serialize(_id);
				_nameLower = DeckIdHelper.SerializeLower(_id);
				InGame = new InGameLoader(this);
				UIAtlas = new UIAtlasLoader(this);
				UI = new UILoader(this);
				// The root becomes "Internal_Android/Deck/" + name + "/", and the Library deck
				// alone gets a '2' after its name, giving "Internal_Android/Deck/" + name + "2/".
				var sb = SB.Inst.Append("Internal_Android/Deck/").Append(_name);
				if (deckId == DeckId.Library) {
					sb.Append('2');
				}
				_resourcesRoot = sb.Append('/').ToString();
				_resourcesRootLen = _resourcesRoot.Length;
				_p.Append(_resourcesRoot);
			}

			/// <summary>
			/// Builds a new Deck on every call; reuse comes from DeckCache, not from here.
			/// </summary>
			public static Deck Load(DeckId deckId) => new Deck(deckId);

			/// <summary>
			/// Builds root + optional subDir + '/' + fileName; for example, GetPath("deck_cover",
			/// "UI") gives the root followed by "UI/deck_cover", and a null or empty subDir gives
			/// root + fileName.
			/// </summary>
			private string GetPath(string fileName, string subDir) {
				_p.Length = _resourcesRootLen;
				if (!string.IsNullOrEmpty(subDir)) {
					_p.Append(subDir).Append('/');
				}
				_p.Append(fileName);
				return _p.ToString();
			}

			/// <summary>
			/// Uses Unity's Object-to-bool conversion, so the result is true only when an asset
			/// exists at the built path; the asset is loaded in the process.
			/// </summary>
			public bool CheckExists(string fileName, string extension, string subDir) => Resources.Load(GetPath(fileName, subDir));

			public void LoadAsync<T>(string fileName, string extension, string subDir, System.Action<T> onDone) where T : Object =>
				Singleton<Runner>.Inst.StartCoroutine(CoroutineLoadAsync(fileName, extension, subDir, onDone));
			/// <summary>
			/// The path is built before the first yield, so other calls that reuse _p while this
			/// load waits do not change what is loaded.
			/// </summary>
			public IEnumerator CoroutineLoadAsync<T>(string fileName, string extension, string subDir, System.Action<T> onDone) where T : Object {
				var waitForEndOfFrame = CoroutineConst.WaitForEndOfFrame;
				var r = Resources.LoadAsync<T>(GetPath(fileName, subDir));
				while (!r.isDone) {
					yield return waitForEndOfFrame;
				}
				onDone.CheckAndCall(r.asset as T);
			}
			/// <summary>
			/// Unlike R.Load, this one logs nothing and simply returns null for a missing asset.
			/// </summary>
			public T Load<T>(string fileName, string extension, string subDir = "") where T : Object {
				return Resources.Load<T>(GetPath(fileName, subDir));
			}
			
			/// <summary>
			/// Returns null when the text asset is missing; otherwise it returns whatever
			/// CSVParser.TryParse makes of its text.
			/// </summary>
			public CSVGrid TryLoadCSV(string fileName, string subDir = "") {
				var text = Load<TextAsset>(fileName, ".csv", subDir);
				if (text == null) return null;
				return CSVParser.TryParse(text.text);
			}

			/// <summary>
			/// Builds the same root + subDir + fileName path as GetPath and hands it to
			/// AtlasSprites.LoadFromResources.
			/// </summary>
			private AtlasSprites LoadAtlas(string fileName, string subDir = "") {
				_p.Length = _resourcesRootLen;
				if (!string.IsNullOrEmpty(subDir)) {
					_p.Append(subDir).Append('/');
				}
				_p.Append(fileName);
				return AtlasSprites.LoadFromResources(_p.ToString());
			}
			
			private CardAtlas _cardAtlasCache;
			/// <summary>
			/// The card atlas is built once per Deck from "Atlas/Deck" + name, and later calls
			/// return the same CardAtlas.
			/// </summary>
			public CardAtlas LoadCardAtlas() {
				if (_cardAtlasCache != null) return _cardAtlasCache;
				var atlas = LoadAtlas("Deck" + _name, "Atlas");
				return _cardAtlasCache = new CardAtlas(atlas);
			}

			public GAFTexturesResource LoadGAFResource(string resourceName) {
				return Load<GAFTexturesResource>(resourceName, ".asset", "GAF");
			}

			/// <summary>
			/// Async form of LoadGAF: the prefab comes from the GAF subfolder and onDone receives
			/// it on a later frame.
			/// </summary>
			public void LoadAsyncGAF(string prefabName, System.Action<GameObject> onDone) => LoadAsync(prefabName, ".prefab", "GAF", onDone);

			/// <summary>
			/// Logs a missing prefab but still returns null, so callers must handle null
			/// themselves.
			/// </summary>
			public GameObject LoadGAF(string prefabName) {
				var res = Load<GameObject>(prefabName, ".prefab", "GAF");
				if (res == null) {
					Debug.LogError("Can't load : " + prefabName);
				}
				return res;
			}

			/// <summary>
			/// Creates a new instance from the GAF prefab on every call.
			/// </summary>
			public GameObject InstantiateGAF(string prefabName) => LoadGAF(prefabName).Instantiate();

			public  class InGameLoader {

				private readonly Deck _deck;
				private string _deckName => _deck._name;

				public InGameLoader(Deck deck) {
					_deck = deck;
				}

				/// <summary>
				/// The prefab "GameMod" + deck name sits at the deck root with no subfolder; a
				/// missing prefab returns null.
				/// </summary>
				public GameMod InstantiateMod() {
					var prefab = _deck.Load<GameObject>("GameMod" + _deckName, ".prefab");
					if (prefab == null) return null;
					return prefab.Instantiate().GetComponent<GameMod>();
				}

				private DeckEffectModel _effectModelCache;

				/// <summary>エフェクト / 効果音 / 勝利演出のデータ</summary>
				public DeckEffectModel LoadEffect() {
					// A missing asset leaves the cache null, so every later call tries again and
					// logs again.
					if (_effectModelCache != null) return _effectModelCache;
					_effectModelCache = _deck.Load<DeckEffectModel>("DeckEffectModel" + _deckName, ".asset");
					if (_effectModelCache == null) {
						Debug.LogError("DeckEffectModel not found: " + _deckName);
					}
					return _effectModelCache;
				}

				/// <summary>
				/// Balance DB
				/// </summary>
				public T LoadBalance<T>() where T : class {
					// The flag is set only after the Balance asset is found, so a missing file is
					// retried on the next call. The parsed object is kept untyped and cast with
					// "as T", so a later call with an unrelated T gets null.
					if (_balanceLoaded) return _balanceCache as T;
					var asset = _deck.Load<TextAsset>("Balance", ".json", "");
					if (asset == null) return null;
					_balanceLoaded = true;
					var json = asset.text;
					var r = JsonUtility.FromJson<T>(json);
					_balanceCache = r;
					return r;
				}
				private bool _balanceLoaded = false;
				private object _balanceCache;
				
				/// <summary>AnimCeremoniesDefをcsvからロード</summary>
				public CSVGrid TryLoadAnimCeremoniesDef() {
					// Reads "AnimCeremoniesDef" from the deck root; null means the CSV is missing,
					// otherwise the result is what TryParse returns.
					return _deck.TryLoadCSV("AnimCeremoniesDef", "");
				}
			}

			public class UIAtlasLoader {
				private readonly Deck _deck;
				private DeckId _deckId => _deck._id;
				private AtlasSprites _atlas;
				private Sprite _spriteUnlockFrame;
				private Sprite _spritePopupCover;

				public UIAtlasLoader(Deck deck) {
					_deck = deck;
				}
				/// <summary>
				/// Lazily loads the atlas "Atlas/Deck" + name + "Detail" once, then picks the frame
				/// and cover sprites by lowercase deck name, for example "unlock_frame_" +
				/// lowercase name.
				/// </summary>
				private void Load() {
					if (_atlas != null) return;
					var id = "Deck" + DeckIdHelper.Serialize(_deckId) + "Detail";
					_atlas = _deck.LoadAtlas(id, "Atlas");
					_spriteUnlockFrame = _atlas["unlock_frame_" + _deck._nameLower];
					_spritePopupCover = _atlas["popup_cover_" + _deck._nameLower];
				}
				/// <summary>
				/// Each getter calls Load first, so any of them can be the first call made on this
				/// loader.
				/// </summary>
				public Sprite GetItemIcon(string name) {
					Load();
					return _atlas[name];
				}
				public Sprite GetItemFrame() {
					Load();
					return _spriteUnlockFrame;
				}
				public Sprite GetPopupCover() {
					Load();
					return _spritePopupCover;
				}
			}

			/// <summary>resourcesフォルダ以下のdeck用画像をロード</summary>
			public class UILoader {
				private readonly Deck _deck;

				public UILoader(Deck deck) {
					_deck = deck;
				}

				/// <summary>
				/// Sprites are read from the given subfolder under the deck root.
				/// </summary>
				private Sprite Load(string fileName, string subDir) {
					return _deck.Load<Sprite>(fileName, ".png", subDir);
				}

				private Sprite _coverBigCache = null;
				/// <summary>
				/// 例: "[DECK]/UI/deck_cover"
				/// </summary>
				public Sprite LoadCoverBig() {
					// The check uses Unity's bool conversion, so a sprite that failed to load, or
					// was destroyed, is loaded again on the next call.
					if (_coverBigCache) return _coverBigCache;
					_coverBigCache = Load("deck_cover", "UI");
					return _coverBigCache;
				}
				/// <summary>
				/// Not cached: every call loads "ItemBig/big_" + spriteName again.
				/// </summary>
				public Sprite LoadItemIconBig(string spriteName) => Load("big_" + spriteName, "ItemBig");
				/// <summary>
				/// 例: "[DECK]/UI/story_pic"
				/// </summary>
				public Sprite LoadStoryPic() => Load("story_pic", "UI");
			}
		}

		/// <summary>
		/// Caches in two levels: a last-used shortcut in front of a dictionary with one Deck per
		/// DeckId.
		/// </summary>
		public static class DeckCache {

			/// <summary>
			/// Starts as Invalid, and Invalid is redirected to Default before the comparison, so
			/// the shortcut cannot match on the first call.
			/// </summary>
			private static DeckId _lastDeckId = DeckId.Invalid;
			private static Deck _lastDeck;
			private static readonly System.Collections.Generic.Dictionary<DeckId, Deck> _decks = new System.Collections.Generic.Dictionary<DeckId, Deck>(8);

			public static Deck Load(DeckId deckId) {
				// An Invalid id is handled as the Default deck by calling Load again with Default.
				if (deckId == DeckId.Invalid)
					return Load(DeckId.Default);
				if (_lastDeckId == deckId)
					return _lastDeck;
				// A dictionary hit also moves that deck into the last-used slot, so repeat calls
				// for it take the shortcut.
				if (_decks.TryGetValue(deckId, out var model)) {
					_lastDeckId = deckId;
					_lastDeck = model;
					return model;
				}

				model = Deck.Load(deckId);
				if (model != null) {
					_lastDeckId = deckId;
					_lastDeck = model;
					_decks[_lastDeckId] = _lastDeck;
				}
				else if (deckId != DeckId.Default) {
					// fallback to default
					model = Deck.Load(DeckId.Default);
				}
				return model;
			}
		}

		/// <summary>デッキごとに使い分けられる素材を読み込む</summary>
		public static class DeckLoad {

			/// <summary>
			/// A single-entry cache: only the most recent CeremonyKey and its result are kept.
			/// </summary>
			private static CeremonyKey _lastCeremonyKey;
			private static WinningCeremonyEffect _lastCeremony;

			/// <summary>
			/// These shortcuts all go through DeckCache, so an Invalid id yields the Default deck's
			/// loaders and assets.
			/// </summary>
			public static Deck.InGameLoader InGame(DeckId deckId) => DeckCache.Load(deckId).InGame;
			public static CardAtlas CardAtlas(DeckId deckId) => DeckCache.Load(deckId).LoadCardAtlas();
			public static DeckEffectModel Effect(DeckId deckId) => DeckCache.Load(deckId).InGame.LoadEffect();

			public static WinningCeremonyEffect Ceremony(CeremonyKey key) {
				// A repeat of the same key returns the stored result, even when that result is
				// null.
				if (_lastCeremonyKey == key) return _lastCeremony;
				// The key is recorded before the lookup, so when the effect model is missing, a
				// later call with the same key returns null without logging again.
				_lastCeremonyKey = key;
				_lastCeremony = null;
				var deckId = key.DeckId;
				var effect = Effect(deckId);
				if (effect == null) {
					Debug.LogError("no effect model: " + deckId);
					return null;
				}
				_lastCeremony = effect.FindWinningCeremony(key.ItemId);
				return _lastCeremony;
			}

			public static Deck.UIAtlasLoader UIAtlas(DeckId deckId) => DeckCache.Load(deckId).UIAtlas;
			public static Deck.UILoader UI(DeckId deckId) => DeckCache.Load(deckId).UI;
		}

		/// <summary>デッキ詳細画面</summary>
		public static class DeckDetail {

			/// <summary>deck detail theme data</summary>
			public static class Theme {
				private const string _pathDefault = "DeckDetail/DeckDetailThemeDefault";
				private const string _pathSpace = "DeckDetail/DeckDetailThemeSpace";

				/// <summary>
				/// Calls R.Load&lt;T&gt;, because this Load takes no type argument; a missing theme
				/// is therefore logged and returned as null.
				/// </summary>
				private static DeckDetailTheme Load(string path) => Load<DeckDetailTheme>(path);

				/// <summary>
				/// Only Space has its own theme; every other id, Invalid included, uses the default
				/// theme.
				/// </summary>
				public static DeckDetailTheme Load(DeckId deckId) {
					if (deckId == DeckId.Space) {
						return LoadSpace();
					}
					return LoadDefault();
				}

				private static DeckDetailTheme _default;
				private static DeckDetailTheme _space;

				private static DeckDetailTheme LoadDefault() {
					// Each theme is cached in its own static field, and the Unity bool check
					// reloads it if the cached object was destroyed or never loaded.
					if (_default) return _default;
					return _default = Load(_pathDefault);
				}

				private static DeckDetailTheme LoadSpace() {
					if (_space) return _space;
					return _space = Load(_pathSpace);
				}
			}

			public static class Content {

				/// <summary>
				/// True only for Space and Invalid, the same two cases that Instantiate handles;
				/// any other id makes Instantiate return null.
				/// </summary>
				public static bool Exists(DeckId deckId) => deckId == DeckId.Space || deckId == DeckId.Invalid;

				public static GameObject Instantiate(DeckId deckId) {
					switch (deckId) {
					case DeckId.Invalid:
						return InstantiateComingSoon();
					case DeckId.Space:
						return InstantiateSpace();
					}
					return null;
				}

				private static GameObject InstantiateComingSoon() => LoadAndInstantiate("DeckDetail/DeckDetailContentComingSoon");
				private static GameObject InstantiateSpace() => LoadAndInstantiate("DeckDetail/DeckDetailContentSpace");
				public static DeckDetailContentSpaceController InstantiateSpace_NoDeck() => LoadAndInstantiate<DeckDetailContentSpaceController>("DeckDetail/DeckDetailContentSpace_NoDeck");
				public static DeckDetailContentSpaceController InstantiateSpace_NotCompleted() => LoadAndInstantiate<DeckDetailContentSpaceController>("DeckDetail/DeckDetailContentSpace_NotCompleted");
				public static DeckDetailContentSpaceController InstantiateSpace_Completed() => LoadAndInstantiate<DeckDetailContentSpaceController>("DeckDetail/DeckDetailContentSpace_Completed");
			}
		}

		/// <summary>ギャラリー画面</summary>
		public static class Gallery {

			/// <summary>
			/// The static constructor runs before the first use of any Gallery member, so these
			/// AudioUrl values are created through SoundHelper before any of them is read.
			/// </summary>
			public static readonly AudioUrl SEUnlock;
			public static readonly AudioUrl SEPiece;
			public static readonly AudioUrl MusicComplete;

			static Gallery() {
				SEUnlock = SE("SoundEff_ani_puzzle_unlock");
				SEPiece = SE("SoundEff_ani_puzzle_piece");
				MusicComplete = Music("SoundEff_ani_puzzle_complete");
			}

			private static AudioUrl SE(string name) => SoundHelper.LoadAsyncSEFromResources(name, "Gallery/Sound");
			private static AudioUrl Music(string name) => SoundHelper.LoadAsyncMusicFromResources(name, "Gallery/Sound");

			/// <summary>
			/// Left empty; calling it only forces the static constructor above to run.
			/// </summary>
			public static void Preload() {
			}

			public static GalleryPopup InstantiatePopup() => LoadAndInstantiate<GalleryPopup>("UI/GalleryPopup");

			/// <summary>ギャラリー画像</summary>
			private static UI2DSprite _puzzle;
			/// <summary>
			/// Returns the UI2DSprite from the loaded prefab without instantiating it, and caches
			/// it after the first successful load.
			/// </summary>
			public static UI2DSprite LoadPuzzle() {
				if (_puzzle) return _puzzle;
				return _puzzle = Load<UI2DSprite>("UI/GalleryPuzzle");
			}

			public static GameObject InstantiatePuzzle_Appear() => LoadAndInstantiate("UI/GalleryPuzzle_Appear");
			public static UI2DSprite InstantiatePuzzle_Glow() => LoadAndInstantiate<UI2DSprite>("UI/GalleryPuzzle_Glow");

			/// <summary>
			/// Reads from GalleryPatch.UnzipDir on disk rather than from Resources. The texture is
			/// created without mipmaps before the file check, so a missing file gives a blank
			/// texture of the requested size instead of null. Texture2D.LoadImage resizes the
			/// texture to the decoded image, and a failed decode is logged but still returns the
			/// texture.
			/// </summary>
			private static Texture2D LoadTextureFromBytes(string texPath, int width, int height, TextureFormat format) {
				var texture = new Texture2D(width, height, format, false);
				var p = GalleryPatch.UnzipDir + "/" + texPath;
				if (!System.IO.File.Exists(p)) {
					Debug.LogError("texture not found: " + texPath);
					return texture;
				}
				var bin = System.IO.File.ReadAllBytes(p);
				var isSuccess = texture.LoadImage(bin);
				if (!isSuccess) {
					Debug.LogError("texture load failed: " + texPath);
				}
				return texture;
			}

			/// <summary>
			/// Frames are square textures of FrameWidth pixels with no alpha channel (RGB24).
			/// </summary>
			public static Texture2D LoadFrame(GalleryFrameKey key) {
				var path = "imgs/" + key.ToFrameName() + ".png";
				var size = GalleryConst.FrameWidth;
				const TextureFormat fmt = TextureFormat.RGB24;
				return LoadTextureFromBytes(path, size, size, fmt);
			}

			public static Texture2D LoadPuzzles(GalleryFrameKey key, int size) {
				var path = "imgs/" + key.ToPuzzleName() + ".png";
				var padding = GalleryHelper.GetPaddingForIdx(key.Idx);
				// For example, with FrameWidth 512, size 3, padding 4 and PuzzleMargin 2, the
				// texture is 512 + 3 × (4 + 2) = 530 pixels square.
				var texSize = GalleryConst.FrameWidth + size * (padding + GalleryConst.PuzzleMargin);
				const TextureFormat fmt = TextureFormat.RGBA32;
				return LoadTextureFromBytes(path, texSize, texSize, fmt);
			}
		}

		/// <summary>ゲーム内素材のためのリソースロード</summary>
		public static class InGame {
			/// <summary>フェッチのために、InGameSceneに入る前や、フェッチ中にロードを開始したいリソース</summary>
			private const string _pathPrefabCard = "InGame/PrefabCard";
			private const string _pathPrefabSlot = "InGame/PrefabSlot";
			private const string _pathFXWinning = "InGame/FXWinning";
			private const string _pathFXFirework = "InGame/FXFirework";
			private const string _pathFXRandomCoin = "InGame/FXRandomCoin";
			private const string _pathFXHintMove = "InGame/FXHintMove";
			private const string _pathFXHintRecycle = "InGame/FXHintRecycle";

			/// <summary>
			/// Registers these paths with ResourcePreload; the Instantiate methods below look up
			/// the same constants, so Preload must run before them.
			/// </summary>
			public static void Preload() {
				var preload = Singleton<ResourcePreload>.Inst;
				preload.Load(_pathPrefabCard);
				preload.Load(_pathPrefabSlot);
				preload.Load(_pathFXWinning);
				preload.Load(_pathFXFirework);
				preload.Load(_pathFXRandomCoin);
				preload.Load(_pathFXHintMove);
				preload.Load(_pathFXHintRecycle);
			}

			/// <summary>
			/// The card model is built from the atlas before a new card instance is made, and the
			/// instance is then initialised with that model and the theme.
			/// </summary>
			public static CardGO InstantiateCard(CardKey cardKey, CardAtlas atlas, DeckTheme theme) {
				var model = atlas.NewCardModel(cardKey);
				var go = InstantiatePreloadedPrefab<CardGO>(_pathPrefabCard);
				go.Init(model, theme);
				return go;
			}

			public static FXWinning InstantiateFXWinning() => InstantiatePreloadedPrefab<FXWinning>(_pathFXWinning);
			public static FXFirework InstantiateFXFirework() => InstantiatePreloadedPrefab<FXFirework>(_pathFXFirework);
			public static FXRandomCoin InstantiateFXRandomCoin() => InstantiatePreloadedPrefab<FXRandomCoin>(_pathFXRandomCoin);
			public static GameObject InstantiateFXHintMove() => InstantiatePreloadedPrefab(_pathFXHintMove);
			public static GameObject InstantiateFXHintRecycle() => InstantiatePreloadedPrefab(_pathFXHintRecycle);
		}

		/// <summary>効果音</summary>
		public static class InGameSound {

			/// <summary>
			/// The static constructor creates every AudioUrl once; Moves holds two variants and
			/// UpToFounds holds ten.
			/// </summary>
			public static readonly AudioUrl Error;
			public static readonly AudioUrl[] Moves;
			public static readonly AudioUrl UndoMove;
			public static readonly AudioUrl[] UpToFounds;
			public static readonly AudioUrl Recycle;
			public static readonly AudioUrl GetCoin;
			public static readonly AudioUrl NewGame;
			public static readonly AudioUrl Clear;
			public static readonly AudioUrl BgmCardAndObjCeremony;

			static InGameSound() {
				Error = SE("error");
				Moves = new[] { SE("cardMovement_01"), SE("cardMovement_02") };
				UpToFounds = new[] {
					SE("score_01"),
					SE("score_02"),
					SE("score_03"),
					SE("score_04"),
					SE("score_05"),
					SE("score_06"),
					SE("score_07"),
					SE("score_08"),
					SE("score_09"),
					SE("score_10"),
				};
				UndoMove = SE("undo");
				Recycle = SE("endOfStock");
				GetCoin = SE("get_coin");
				NewGame = Music("orderingCardsBeforePlay");
				Clear = Music("clear");
				BgmCardAndObjCeremony = Music("CardCeremony_BGM");
			}

			private static AudioUrl SE(string name) => SoundHelper.LoadAsyncSEFromResources(name, "InGameSoundEffect");
			private static AudioUrl Music(string name) => SoundHelper.LoadAsyncMusicFromResources(name, "InGameSoundEffect");

			/// <summary>
			/// Left empty; calling it only forces the static constructor to run.
			/// </summary>
			public static void Preload() {
			}
		}

		/// <summary>HUDのリソース</summary>
		public static class HUD {
			/// <summary>
			/// All four paths are preloaded, but the yes/no panel and the small badge are created
			/// through LoadAndInstantiate, which reads Resources directly.
			/// </summary>
			private const string _pathInGameYesNoPanel = "InGame/InGameYesNoPanel";
			private const string _pathPausePanel = "InGame/PausePanel";
			private const string _pathResultPanel = "InGame/ResultPanel";
			private const string _pathNewRecordBadgeSmall = "InGame/HUDNewRecordBadgeSmall";

			public static void Preload() {
				var preload = Singleton<ResourcePreload>.Inst;
				preload.Load(_pathInGameYesNoPanel);
				preload.Load(_pathPausePanel);
				preload.Load(_pathResultPanel);
				preload.Load(_pathNewRecordBadgeSmall);
			}

			/// <summary>
			/// Paired with PushPausePanel: the path is also the pool key, so a panel pushed back is
			/// the one the next Pull returns.
			/// </summary>
			public static PausePanel PullPausePanel() => PullOrPreloadPrefab<PausePanel>(_pathPausePanel, _pathPausePanel);
			public static void PushPausePanel(PausePanel obj) => GOPool.Push(_pathPausePanel, obj.gameObject);
			
			public static ResultPanel PullResultPanel() => PullOrPreloadPrefab<ResultPanel>(_pathResultPanel, _pathResultPanel);
			public static void PushResultPanel(ResultPanel obj) => GOPool.Push(_pathResultPanel, obj.gameObject);

			public static TapToStart InstantiateTapToStart() => LoadAndInstantiate<TapToStart>("InGame/TapToStartPanel");
			public static TapToSkipCeremony InstantiateTapToSkipCeremony() => LoadAndInstantiate<TapToSkipCeremony>("InGame/TapToSkipCeremonyPanel");
			
			/// <summary>
			/// The generic yes/no panel is loaded first and then given its auto-complete content by
			/// InGameYesNoFactory.
			/// </summary>
			public static InGameYesNoPanel InstantiateAutoCompletePanel() {
				var panel = LoadAndInstantiate<InGameYesNoPanel>(_pathInGameYesNoPanel);
				InGameYesNoFactory.DecorateAutoComplete(panel);
				return panel;
			}

			public static HUDTutorialButton InstantiateTutorialButton() => LoadAndInstantiate<HUDTutorialButton>("InGame/HUDTutorialButtonPanel");
			public static GameObject InstantiateNewRecordBadgeSmall() => LoadAndInstantiate(_pathNewRecordBadgeSmall);

			/// <summary>
			/// Returns the UILabel on the prefab itself, not a copy, and does not log a missing
			/// asset.
			/// </summary>
			public static UILabel LoadCeremonyTextLine() => Resources.Load<UILabel>("InGame/HUDCeremonyTextLine");
		}

		/// <summary>サウンドエフェクト</summary>

		public static class Sound {

			/// <summary>
			/// Private clips are played only through the Play methods below; CoinApplied and
			/// CoinResultBonus are exposed for callers to play themselves.
			/// </summary>
			private static readonly AudioUrl _buttonClick;
			private static readonly AudioUrl _buttonSpecial;
			public static readonly AudioUrl CoinApplied;
			public static readonly AudioUrl CoinResultBonus;
			private static readonly AudioUrl _achievementJingle;

			private static readonly AudioUrl _gashaIntro;
			private static readonly AudioUrl _gashaShow;
			private static readonly AudioUrl _gashaShowNew;
			
			static Sound() {
				_buttonClick = SE("buttonGeneric");
				_buttonSpecial = SE("buttonSpecial");
				CoinApplied = SE("Coin_Applied");
				CoinResultBonus = SE("Coin_Bonus");
				_achievementJingle = SE("Achieve_Jingle");

				_gashaIntro = Music("gasha_intro");
				_gashaShow = Music("gasha_show");
				_gashaShowNew = Music("gasha_show_new");
			}

			private static AudioUrl SE(string name) => SoundHelper.LoadAsyncSEFromResources(name, "SoundEffect");
			private static AudioUrl Music(string name) => SoundHelper.LoadAsyncMusicFromResources(name, "SoundEffect");

			public static void Preload() {
			}

			/// <summary>
			/// ボタンを押した時
			/// </summary>
			public static void PlayButtonClick() => SoundPlayer.PlaySE(_buttonClick, 0.55f);

			public static void PlayButtonSpecial() => SoundPlayer.PlaySE(_buttonSpecial, 1);

			public static void PlayAchievementJingle() => SoundPlayer.PlaySE(_achievementJingle, 1);

			public static void PlayGashaIntro() => SoundPlayer.PlayMusic(_gashaIntro, 0.7f);

			/// <summary>
			/// Picks the "new" clip when isNew is true, and plays either one at 0.55 through
			/// PlayMusicFadeOnSceneLoad.
			/// </summary>
			public static void PlayGashaShow(bool isNew) {
				var clip = isNew ? _gashaShowNew : _gashaShow;
				SoundPlayer.PlayMusicFadeOnSceneLoad(clip, 0.55f);
			}
		}

		/// <summary>UI</summary>
		public static class UI {
			/// <summary>
			/// Preload registers six of these paths; the orientation and language popups are not
			/// preloaded and are created through LoadAndInstantiate instead.
			/// </summary>
			private const string _pathOkPopup = "UI/OkPopup";
			private const string _pathYesNoPopup = "UI/YesNoPopup";
			private const string _pathLoadingPanel = "UI/LoadingPanel";
			private const string _pathNoti = "UI/Noti";
			private const string _pathSettingsPanel = "UI/SettingsPanel";
			private const string _pathSettingsOrientationPopup = "UI/SettingsOrientationPopup";
			private const string _pathSettingsLanguagePopup = "UI/SettingsLanguagePopup";
			private const string _pathAchievementNotification = "UI/AchievementNotification";

			public static void Preload() {
				var preload = Singleton<ResourcePreload>.Inst;
				preload.Load(_pathOkPopup);
				preload.Load(_pathYesNoPopup);
				preload.Load(_pathLoadingPanel);
				preload.Load(_pathNoti);
				preload.Load(_pathSettingsPanel);
				preload.Load(_pathAchievementNotification);
			}

			/// <summary>
			/// Pulled from the pool under its own path, and returned there by PushSettingsPanel.
			/// </summary>
			public static SettingsPanel PullSettingsPanel() => PullOrPreloadPrefab<SettingsPanel>(_pathSettingsPanel, _pathSettingsPanel);
			public static void PushSettingsPanel(SettingsPanel obj) => GOPool.Push(_pathSettingsPanel, obj.gameObject);
			
			public static OkPopup InstantiateOkPopup() => InstantiatePreloadedPrefab<OkPopup>(_pathOkPopup);
			public static YesNoPopup InstantiateYesNoPopup() => InstantiatePreloadedPrefab<YesNoPopup>(_pathYesNoPopup);
			public static LoadingPanel InstantiateLoadingPanel() => InstantiatePreloadedPrefab<LoadingPanel>(_pathLoadingPanel);
			public static Solitaire.Noti InstantiateNoti() => InstantiatePreloadedPrefab<Solitaire.Noti>(_pathNoti);
			public static AchievementNotification InstantiateAchievementNotification() => InstantiatePreloadedPrefab<AchievementNotification>(_pathAchievementNotification);

			public static ConflictPopup InstantiateConflictPopup() => LoadAndInstantiate<ConflictPopup>("UI/ConflictPopup");
			public static TutorialPopup InstantiateTutorialPopup() => LoadAndInstantiate<TutorialPopup>("UI/TutorialPopup");
			public static RatingPopup InstantiateRatingPopup() => LoadAndInstantiate<RatingPopup>("UI/RatingPopup");
			public static SettingsOrientationPopup InstantiateOrientationPopup() => LoadAndInstantiate<SettingsOrientationPopup>(_pathSettingsOrientationPopup);
			public static SettingsLanguagePopup InstantiateLanguagePopup() => LoadAndInstantiate<SettingsLanguagePopup>(_pathSettingsLanguagePopup);
			public static DailyBonusPopup InstantiateDailyBonusPopup() => LoadAndInstantiate<DailyBonusPopup>("UI/DailyBonusPopup");
			public static StorePopupMain InstantiateStorePopup() => LoadAndInstantiate<StorePopupMain>("UI/StorePopup");
			public static DeckStoryPopup InstantiateDeckStoryPopup() => LoadAndInstantiate<DeckStoryPopup>("UI/DeckStoryPopup");
			public static DeckDetailPopup InstantiateDeckDetailPopup() => LoadAndInstantiate<DeckDetailPopup>("UI/DeckDetailPopup");
			public static DeckDetailPopup InstantiateDeckDetailPopupSpace() => LoadAndInstantiate<DeckDetailPopup>("UI/DeckDetailPopupSpace");

			public static FriendsCode.MyCodePopup InstantiateMyCodePopup() => LoadAndInstantiate<FriendsCode.MyCodePopup>("UI/MyCodePopup");
		}

		/// <summary>Deck 関連の画像</summary>
		public static class DeckUI {
			private const string _pathCoverSmall = "DeckUI/CoverSmall";
			private const string _pathCoverBig = "DeckUI/CoverBig";
			private const string _pathComingSoonCoverSmall = "DeckUI/ComingSoonCoverSmall";
			private const string _pathComingSoonCoverBig = "DeckUI/ComingSoonCoverBig";
			private const string _pathItemGO = "DeckUI/ItemGO";
			private const string _pathAtlasDeckCoverSmall = "DeckUI/DeckCoverSmall";
			private static AtlasSprites _atlasCoverSmall;

			public static void Preload() {
				var preload = Singleton<ResourcePreload>.Inst;
				preload.Load(_pathCoverSmall);
				preload.Load(_pathCoverBig);
				preload.Load(_pathComingSoonCoverSmall);
				preload.Load(_pathComingSoonCoverBig);
				preload.Load(_pathItemGO);
				preload.Load(_pathAtlasDeckCoverSmall);
			}

			/// <summary>
			/// The cover atlas is loaded on the first call only; each deck's sprite is then found
			/// as "deck_" + lowercase deck name.
			/// </summary>
			public static Sprite LoadCoverSmall(DeckId deckId) {
				if (_atlasCoverSmall == null) {
					_atlasCoverSmall = AtlasSprites.LoadFromResources(_pathAtlasDeckCoverSmall);
				}
				var sp = "deck_" + DeckIdHelper.SerializeLower(deckId);
				return _atlasCoverSmall.Find(sp);
			}

			/// <summary>
			/// Deck Update待機中かどうかの有無に応じて画像を変更
			/// </summary>
			public static Sprite LoadComingSoonCoverBig(bool hasUpdate) {
				// When hasUpdate is true the update cover is used, otherwise the coming-soon
				// cover.
				var sp = hasUpdate ? "DeckUI/deck_cover_update" : "DeckUI/deck_cover_comingsoon";
				return UnityHelper.LoadSprite(sp);
			}

			public static DeckCoverSmall InstantiateCoverSmall() => InstantiatePreloadedPrefab<DeckCoverSmall>(_pathCoverSmall);
			public static DeckCoverBig InstantiateCoverBig() => InstantiatePreloadedPrefab<DeckCoverBig>(_pathCoverBig);
			public static DeckCoverSmallComingSoon InstantiateComingSoonCoverSmall() => InstantiatePreloadedPrefab<DeckCoverSmallComingSoon>(_pathComingSoonCoverSmall);
			public static DeckCoverBig InstantiateComingSoonCoverBig() => InstantiatePreloadedPrefab<DeckCoverBig>(_pathComingSoonCoverBig);
			public static DeckItemGO InstantiateItemGO() => InstantiatePreloadedPrefab<DeckItemGO>(_pathItemGO);
		}

		/// <summary>コレクション画面で使う素材を読み込む</summary>
		public static class CollectionUI {
			private static readonly CollectionAssets _assets;

			/// <summary>
			/// CollectionAssets is loaded once, on the first access to CollectionUI, and both
			/// getters read sprites from that one object.
			/// </summary>
			static CollectionUI() {
				_assets = Load<CollectionAssets>("UIAtlas/CollectionAssets");
			}

			public static Sprite LoadCoverSpaceLock() => _assets.SpriteCoverSpaceLocked;
			public static Sprite LoadTapeSpace() => _assets.SpriteTapeSpace;
		}
		
		/// <summary>複数 UI で共用する演出</summary>
		public static class UIFX {
			/// <summary>
			/// Returns the prefab asset without instantiating it and does not cache it.
			/// </summary>
			public static GameObject LoadReceiveCoin() => Resources.Load<GameObject>("UIFX/FXReceiveCoin");
		}

		/// <summary>通知バナー</summary>
		public static class Noti {
			private static Sprite _noInternet;
			private static Sprite _warning;

			/// <summary>
			/// Each banner sprite is cached after its first successful load; the Unity bool check
			/// makes a failed load try again on the next call.
			/// </summary>
			public static Sprite LoadNoInternet() {
				if (_noInternet) return _noInternet;
				return _noInternet = Resources.Load<Sprite>("Noti/no_internet");
			}

			public static Sprite LoadWarning() {
				if (_warning) return _warning;
				return _warning = Resources.Load<Sprite>("Noti/warning");
			}
		}

		/// <summary>グローバルリソース</summary>
		public static class Global {
			/// <summary>
			/// The font is not cached, so each call goes through Resources.Load again.
			/// </summary>
			public static Font LoadFont() => Load<Font>("Font/NotoSans-Bold");
		}
		
		/// <summary>マテリアル</summary>
		public static class Materials {

			private static Material _sepia;
			private static Material _spaceViolet;
			
			/// <summary> フィルターに掛けてモノクロ化 / リザルト画面で利用中 </summary>
			public static Material LoadSepia() {
				// Sepia and SpaceViolet are cached in static fields, while the two particle
				// materials below are loaded again on every call.
				if (_sepia) return _sepia;
				return _sepia = Load<Material>("Material/Sepia");
			}

			/// <summary>パープルに着色</summary>
			public static Material LoadSpaceViolet() {
				if (_spaceViolet) return _spaceViolet;
				return _spaceViolet = R.Load<Material>("Material/SpaceViolet");
			}

			/// <summary> パープルに着色 </summary>
			public static Material LoadSpaceOpenChestParticleBig() {
				return R.Load<Material>("Material/OpenChestParticleBig_Space");
			}

			/// <summary> パープルに着色 </summary>
			public static Material LoadSpaceOpenChestParticleSmall() {
				return R.Load<Material>("Material/OpenChestParticleSmall_Space");
			}
		}
		
		/// <summary>GAF</summary>
		public static class GAF {
			/// <summary>
			/// 例: 'DeckDetail/Content/ComingSoon/cloud' → [resources-root]/GAF/DeckDetail/Content/ComingSoon/cloud.bytes
			/// </summary>
			public static GAFBaseClip Load(string fileName) {
				// Calls R.Load<T>, because GAF.Load takes no type argument; a missing clip is
				// logged and returned as null.
				return Load<GAFBaseClip>("GAF/" + fileName);
			}
		}
	}
}
