/*
 * Resolves localized strings for UI labels. TextLoader reads one CSV sheet per language into a
 * KeyTextDB and reloads only when MyLang reports a different language. GameText and ConflictText
 * each own a static loader for their own folder and expose it both as a label component and as a
 * static lookup. TextFormatter fills store and game-center placeholders with strings from the main
 * text set.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// 대소문자, 앞뒤의 공백류는 구분함.
    /// </summary>
    public static class TextFormatter
    {
        private const string _storeNameKey = "android_store_name";
        private const string _gameCenterNameKey = "android_game_center_name";

        public static string Replace(string str)
        {
            // Each lookup goes through GameText, so the main sheet for the current language is
            // loaded if needed.
            str = str.Replace("{{StoreName}}", GameText.Get(_storeNameKey));
            str = str.Replace("{{GameCenterName}}", GameText.Get(_gameCenterNameKey));
            return str;
        }

        public static void InplaceReplace(ref string str)
        {
            str = Replace(str);
        }

        public static bool TryFill(UILabel label, string text)
        {
            InplaceReplace(ref text);

            label.text = text;
            return true;
        }
    }

    [RequireComponent(typeof(UILabel))]
    public abstract class IGameText : MonoBehaviour
    {
        public string Key;

        [HideInInspector]
        public UILabel Label;
        public bool Format;

        /// <summary>
        /// Fills the label once at Start. Calling Show again later re-reads the text and picks up a
        /// changed language.
        /// </summary>
        private void Start()
        {
            Show();
        }

        public void Show()
        {
            // The label is found lazily, so Show also works when called before Start or when Label
            // was never assigned.
            if (Label == null)
            {
                Label = GetComponent<UILabel>();

                if (Label == null)
                {
                    Debug.LogError("no label: " + name);
                    return;
                }
            }

            Label.TryFill(GetText(Key), Format);
        }

        protected abstract string GetText(string key);
    }

    public class TextLoader
    {
        private readonly string _path;
        private readonly bool _fromResources;
        private KeyTextDB _db;
        /// <summary>
        /// -1 is not a named SystemLanguage member, so the first lookup always loads a sheet.
        /// </summary>
        private SystemLanguage _loadedLang = (SystemLanguage)(-1);

        public TextLoader(string path, bool fromResources = true)
        {
            _path = path;
            _fromResources = fromResources;
        }

        private CSVGrid LoadGrid(SystemLanguage lang)
        {
            CSVGrid grid;

            // Resources paths sit under Localization and omit the file extension, while the stream
            // path adds .csv.
            if (_fromResources)
            {
                var path = "Localization/" + _path + "/" + LangMeta.GetSheetName(lang);
                grid = CSVReader.FromResources(path);
            }
            else
            {
                var path = _path + "/" + LangMeta.GetSheetName(lang) + ".csv";
                grid = CSVReader.FromStream(path);
            }
            
            return grid;
        }

        private void LoadIfNecessary()
        {
            var newLang = MyLang.Get();

            if (_loadedLang != newLang)
            {
                // The requested language is recorded even when English is loaded as a fallback, so
                // a missing sheet is not retried until the language changes.
                _loadedLang = newLang;

                var grid = LoadGrid(_loadedLang);
                if (grid == null)
                {
                    grid = LoadGrid(SystemLanguage.English);
                }

                _db = new KeyTextDB(grid);
            }
        }

        public string Get(string key)
        {
            LoadIfNecessary();

            return _db.Get(key);
        }

        public bool TryGet(string key, out string value)
        {
            LoadIfNecessary();
            return _db.TryGet(key, out value);
        }
    }

    public class GameText : IGameText
    {
        /// <summary>
        /// Static, so every GameText label and every GameText.Get call share one loaded table.
        /// </summary>
        private static readonly TextLoader _db = new TextLoader("main");

        protected override string GetText(string key)
        {
            return _db.Get(key);
        }

        public static string Get(string key)
        {
            return _db.Get(key);
        }
    }

    public class ConflictText : IGameText
    {
        /// <summary>
        /// A separate static table, read from the conflict folder.
        /// </summary>
        private static readonly TextLoader _db = new TextLoader("conflict");

        protected override string GetText(string key)
        {
            return _db.Get(key);
        }

        public static string Get(string key)
        {
            return _db.Get(key);
        }
    }
}
