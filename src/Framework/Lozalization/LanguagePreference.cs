/*
 * Holds the current language id, read from stored preferences at construction with the Japanese id
 * as fallback, and writes every change back under one key. Only Japanese and English are told
 * apart. Other system languages map to the English id, and any id other than the Japanese one
 * reads back as English.
 */
using static Mana.Model.Config;
using PreferenceAccessor;
using UnityEngine;

namespace Mana.Framework.Lozalization
{
    public class LanguagePreference
    {
        const string _prefsLanguageKey = "_CurrentLanguage";

        /// <summary>
        /// 言語のデフォルト値は日本語
        /// </summary>
        public static readonly SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.Japanese;

        /// <summary>
        /// DEFAULT_LANGUAGEに対応する言語ID
        /// </summary>
        public static readonly uint DEFAULT_LANGUAGE_ID = _SystemLanguageToId(DEFAULT_LANGUAGE);

        uint _languageId;

        /// <summary>
        /// 現在の設定言語ID
        /// </summary>
        /// <value>The language identifier.</value>
        public uint LanguageId
        {
            get
            {
                return _languageId;
            }
            set
            {
                _languageId = value;
                // Setting Language also lands here, so both setters persist; the id is stored as
                // an int through a cast.
                _prefs.SetInt(_prefsLanguageKey, (int)value);
            }
        }

        /// <summary>
        /// 現在の設定ゲーム言語
        /// </summary>
        public SystemLanguage Language
        {
            get
            {
                return _IdToSystemLanguage(LanguageId);
            }
            set
            {
                LanguageId = _SystemLanguageToId(value);
            }
        }

        IPreferenceAccessor _prefs = PreferenceAccessor.PreferenceAccessor.Instance;

        public LanguagePreference()
        {
            // Field initializers run before this body, so _prefs is already set. With nothing
            // stored yet, the Japanese id is used.
            var languageId = (uint)_prefs.GetInt(_prefsLanguageKey, (int)_SystemLanguageToId(SystemLanguage.Japanese));
            _languageId = languageId;
        }

        /// <summary>
        /// 言語ごとの言語ID
        /// </summary>
        static uint _SystemLanguageToId(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.Japanese:
                    return Mana.Model.Config.Language.JAPANESE_ID;
                case SystemLanguage.English:
                    return Mana.Model.Config.Language.ENGLISH_ID;
            }
            // Any language without a case, for example French, falls through to the English id.
            return Mana.Model.Config.Language.ENGLISH_ID;
        }

        /// <summary>
        /// 言語IDに対応するロード言語取得
        /// </summary>
        static SystemLanguage _IdToSystemLanguage(uint id)
        {
            if (id == Mana.Model.Config.Language.JAPANESE_ID)
            {
                return SystemLanguage.Japanese;
            }
            else
            {
                return SystemLanguage.English;
            }
        }
    }
}
