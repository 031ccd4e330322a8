/*
 * Keeps the list of languages the game supports and maps each one to a native display name and a
 * short sheet code; any other Unity language logs an error and falls back to English. MyLang holds
 * the player's chosen language in a preference cache, created on first access with the device
 * language as its default value, or English when the device language is not in the list.
 */
using UnityEngine;

namespace Solitaire {
    // Unity에서 지원되지만 SolitaireGold는 지원하지 않은 요소들은 안 하는 것으로 함
    public static class LangMeta {
        /// <summary>
        /// Every language here has its own case in GetName and GetSheetName, so their default
        /// branches are reached only for languages outside this array; adding a language means
        /// adding it here and in both switches.
        /// </summary>
        public static readonly SystemLanguage[]
        Supports = {
            SystemLanguage.English,
            SystemLanguage.Spanish,
            SystemLanguage.German,
            SystemLanguage.French,
			SystemLanguage.Japanese,
            SystemLanguage.Portuguese,
            SystemLanguage.Russian,
            SystemLanguage.Thai,
            SystemLanguage.ChineseTraditional,
            SystemLanguage.Korean,
        };

        /// <summary>
        /// Linear scan over Supports, so order does not matter; for example SystemLanguage.Italian
        /// is not listed and returns false.
        /// </summary>
        public static bool IsSupported(this SystemLanguage lang) {
            foreach (var i in Supports) {
                if (i == lang) return true;
            }
            return false;
        }
        // 언어 이름
        public static string GetName(this SystemLanguage lang) {
            // Each name is written in its own language so a player can find it whatever language
            // is active; unsupported values log an error and show "English".
            switch (lang) {
            case SystemLanguage.English:
                return "English";
            case SystemLanguage.Spanish:
                return "Español";
            case SystemLanguage.German:
                return "Deutsch";
            case SystemLanguage.French:
                return "Français";
			case SystemLanguage.Japanese:
				return "日本語";
            case SystemLanguage.Portuguese:
                return "Português";
            case SystemLanguage.Russian:
                return "Pусский";
            case SystemLanguage.Thai:
                return "ภาษาไทย";
            case SystemLanguage.ChineseTraditional:
                return "繁體中文";
            case SystemLanguage.Korean:
                return "한국어";
            default:
                Debug.LogError("lang not supported: " + lang);
                return "English";
            }
        }


        // 언어 시트 이름 확인
        public static string GetSheetName(this SystemLanguage lang) {
            // Returns the short code for the language's sheet; unsupported values log an error and
            // fall back to the English sheet "en".
            switch (lang) {
                case SystemLanguage.English:
                    return "en";
                case SystemLanguage.Spanish:
                    return "es";
                case SystemLanguage.German:
                    return "de";
                case SystemLanguage.French:
                    return "fr";
			    case SystemLanguage.Japanese:
				    return "jp";
                case SystemLanguage.Portuguese:
                    return "pt";
                case SystemLanguage.Russian:
                    return "ru";
                case SystemLanguage.Thai:
                    return "th";
                case SystemLanguage.ChineseTraditional:
                    return "zh_tw";
                case SystemLanguage.Korean:
                    return "ko";
                default:
                    Debug.LogError("lang not supported: " + lang);
                    return "en";
            }
        }
    }


    public static class MyLang {
        static PrefCacheEnum<SystemLanguage> _prefLang;

        // 언어 설정은 지원되지 않거나 설정한 언어가 없을 경우 영어로 설정됨

        static PrefCacheEnum<SystemLanguage> _lang {
            get {
                // Built once and reused, so the device language is read only on the first access
                // in a run.
                if (_prefLang != null) return _prefLang;

                var sysLang = Application.systemLanguage;
                // For example, a device set to Italian gets English as the default.
                if (false == sysLang.IsSupported()) {
                    sysLang = SystemLanguage.English;
                }
                
                // sysLang is only the default passed to the cache, under the key
                // "UserSettings_Language".
                _prefLang = new PrefCacheEnum<SystemLanguage>("UserSettings_Language", sysLang);
                return _prefLang;
            }
        }

        public static SystemLanguage Get() {
            // The cache object is converted to SystemLanguage implicitly on return.
            return _lang;
        }

        public static void Set(SystemLanguage lang) {
            // Going through the _lang property creates the cache first if nothing has read it yet.
            _lang.Set(lang);
        }

        public static bool IsNow(SystemLanguage lang) {
            return Get() == lang;
        }
    }

}
