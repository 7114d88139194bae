/*
 * Owns the language preference and the text map for the game. Initialize runs on creation and
 * again, doing nothing once done, at the start of GetText. It loads the JSON text asset named
 * after the current language from Resources into the Localizer, switching to the default language
 * when that asset is missing. ChangeLanguage stores the new id, pushes the matching locale to the
 * support site and reloads, while UpdateDictionary lays master-data texts over the loaded map. The
 * class also builds font paths and tracks terms-of-service agreement per language.
 */
using LitJson;
using Mana.Framework.Lozalization;
using Mana.Library;
using static Mana.Model.Config;
using Mana.Model;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using PreferenceAccessor;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;


namespace Mana
{
    public class LocalizationManager : Mana.Framework.GameComponent.GameSingleton<LocalizationManager>
    {
        /// <summary>
        /// Font roles that GetFontPath turns into resource folders; some roles borrow another
        /// role's font in one language.
        /// </summary>
        public enum FontGroup
        {
            Title,
            Caption,
            Body,
            Numeral,
        }

        /// <summary>
        /// Set only after the preference and localizer exist and the first load has run, so
        /// repeated Initialize calls do nothing.
        /// </summary>
        bool _isInitialized;
        /// <summary>
        /// テキストを翻訳するクラス
        /// ストリングテーブル保証のためDontDestroyする扱いで持たせる
        /// </summary>
        Localizer _localizer;

        LanguagePreference _languagePreference;

        /// <summary>
        /// 現在の言語を管理するクラス
        /// </summary>
        public Localizer Localizer { get { return _localizer; } }

        public SystemLanguage Language { get { return _languagePreference.Language; } }
        public uint CurrentLanguageId
        {
            get { return _languagePreference.LanguageId; }
            // Writes through to LanguagePreference, which also persists the id.
            private set { _languagePreference.LanguageId = value; }
        }

        protected override void OnCreated()
        {
            Initialize();
        }

        public void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }
            _languagePreference = new LanguagePreference();
            _localizer = new Localizer();
            _Load();
            this._isInitialized = true;
        }

        /// <summary>
        /// lang.xmlから言語切り替え用テキストIDを元にテキストを引っ張ってくる
        /// </summary>
        /// <param name="key">テキストのキー名</param>
        /// <param name="replacement">置換テキスト</param>
        /// <returns></returns>
        public string GetText(string key, params object[] replacement)
        {
            Initialize();
            // An unknown key is returned unchanged, so a missing text shows its key instead of
            // throwing from the Localizer.
            if (!_localizer.ContainsKey(key))
            {
                return key;
            }
            return _localizer.GetText(key, replacement);
        }

        /// <summary>
        /// フォントパスを取得する
        /// </summary>
        /// <param name="fontGroup">フォントグループ</param>
        /// <param name="language">言語</param>
        /// <returns></returns>
        public static string GetFontPath(FontGroup fontGroup, SystemLanguage language)
        {
            string languageString = GetLanguageString(language);
            string fontName = string.Empty;
            // GetLanguageString yields only JP or EN, so the string checks below cover every
            // language. Examples: Caption with English gives Fonts/Title_EN/TitleFont, Body with
            // Japanese gives Fonts/Caption_JP/CaptionFont, and Body with English gives
            // Fonts/Body_EN/BodyFont.
            switch (fontGroup)
            {
                case FontGroup.Title:
                    fontName = "Title_" + languageString + "/" + "TitleFont";
                    break;

                case FontGroup.Caption:
                    if (languageString == "EN")
                    {
                        fontName = "Title_" + languageString + "/" + "TitleFont";
                    }
                    else
                    {
                        fontName = "Caption_" + languageString + "/" + "CaptionFont";
                    }
                    break;

                case FontGroup.Body:
                    if (languageString == "JP")
                    {
                        fontName = "Caption_" + languageString + "/" + "CaptionFont";
                    }
                    else
                    {
                        fontName = "Body_" + languageString + "/" + "BodyFont";
                    }
                    break;

                case FontGroup.Numeral:
                    fontName = "Numeral_" + languageString + "/" + "NumeralFont";
                    break;

                // Reached only for a value outside the declared FontGroup members.
                default:
                    throw new Exception("invalid fontGroup : " + fontGroup.ToString());
            }
            return "Fonts/" + fontName;
        }

        /// <summary>
        /// SystemLanguageに合わせた2文字の言語名を返す
        /// </summary>
        /// <param name="language">言語</param>
        /// <returns>2文字の言語名</returns>
        public static string GetLanguageString(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.Japanese:
                    return "JP";
                case SystemLanguage.English:
                    return "EN";
                // Every language other than Japanese and English also reads as EN.
                default:
                    return "EN";
            }
        }

        /// <summary>
        /// 現在の言語に合わせた2文字の言語名を返す
        /// </summary>
        /// <returns>2文字の言語名</returns>
        public string GetCurrentLanguageString()
        {
            return GetLanguageString(Language);
        }

        /// <summary>
        /// フォントパスを取得する
        /// </summary>
        /// <param name="fontGroup">フォントグループ</param>
        /// <returns></returns>
        public string GetFontPath(FontGroup fontGroup)
        {
            return GetFontPath(fontGroup, Language);
        }

        /// <summary>
        /// 指定した言語IDの言語に切り替える
        /// </summary>
        /// <param name="languageId">言語ID</param>
        public void ChangeLanguage(uint languageId)
        {
            // The id is stored first because the locale step and _Load both read Language, which
            // is derived from it. An id other than the Japanese one resolves to English.
            CurrentLanguageId = languageId;
            SetSakashoSupportLocaleAndTimeZone();
            _Load();
        }

        /// <summary>
        /// 指定したキーのテキストが現在ロードされているか
        /// </summary>
        public bool ContainsKey(string key)
        {
            // Unlike GetText, this does not call Initialize, so the manager must already be
            // created or initialized.
            return _localizer.ContainsKey(key);
        }

        /// <summary>
        /// サカショのお問い合わせ用にロケールとタイムゾーンを設定する
        /// </summary>
        public void SetSakashoSupportLocaleAndTimeZone()
        {
            string locale = null;
            string timeZone = null;

            // Japanese maps to ja and JST; English and every other language map to en and UTC.
            switch (Language)
            {
                case SystemLanguage.Japanese:
                    locale = "ja";
                    timeZone = "JST";
                    break;

                case SystemLanguage.English:
                    locale = "en";
                    timeZone = "UTC";
                    break;

                default:
                    locale = "en";
                    timeZone = "UTC";
                    break;
            }

            // Both callbacks are empty, so the outcome of the request is not acted on.
            SakashoSupportSite.SetLocaleAndTimeZone(locale, timeZone,
                                                    response =>
                                                    {
                                                    },
                                                    response =>
                                                    {
                                                    });


        }

        /// <summary>
        /// 日本語を使用しているかどうか
        /// </summary>
        public bool IsJapanese()
        {
            return SystemLanguage.Japanese == Language;
        }

        readonly string TOS_KEY_PREFIX = "TermsOfAgree";

        /// <summary>
        /// 利用規約に同意済みか
        /// </summary>
        public bool IsAgreedTermsOfService()
        {
            // The key holds the language enum name, for example TermsOfAgree_Japanese, so
            // agreement is tracked per language. Only the presence of the key counts, not the
            // stored time.
            return PreferenceAccessor.PreferenceAccessor.Instance.HasKey(TOS_KEY_PREFIX + "_" + this.Language);
        }

        /// <summary>
        /// 利用規約同意時刻を保存
        /// </summary>
        public void SetAgreedTermsOfServiceTime(string timeString)
        {
            PreferenceAccessor.PreferenceAccessor.Instance.SetString(TOS_KEY_PREFIX + "_" + this.Language, timeString);
        }

        /// <summary>
        /// 多言語化辞書をクライアントで再構築
        /// </summary>
        public void UpdateDictionary()
        {
            // ToDictionary throws on duplicate keys among the master-data entries. The merge then
            // overwrites matching keys and keeps texts found only in the loaded file. Initialize
            // must have run, since _localizer is used directly.
            var repository = new UILocalizationRepository(MasterContextMap.Default);
            var grouped = repository.CreateAll().ToDictionary(model => model.Key, model => model.Value);
            _localizer.UpdateTextMap(grouped);
        }

        void _Load()
        {
            _LoadJson();
        }

        bool _LoadJson()
        {
            // The asset path is the localization folder plus the enum name, such as Japanese or
            // English.
            var req = Resources.Load(Config.LOCALIZATION_TEXT_DIR_PATH + "/" + this.Language.ToString()) as TextAsset;
            if (req == null)
            {
                // This persists the default language and, through ChangeLanguage, already loads
                // its asset once. The load below reads it again so that req is set here.
                ChangeLanguage(LanguagePreference.DEFAULT_LANGUAGE_ID);
                req = Resources.Load(Config.LOCALIZATION_TEXT_DIR_PATH + "/" + this.Language.ToString()) as TextAsset;
            }
            try
            {
                // If req is still null, reading text throws and is reported by the same catch as a
                // parse failure, leaving the previous map in place.
                string loadText = req.text;
                Localizer.SetTextMap(JsonMapper.ToObject<Dictionary<string, string>>(loadText));
            }
            catch (Exception e)
            {
                MANA_ASSERT.Fail(ErrorCode.JSON_PARSE_ERROR, this.Language.ToString() + ".json Parse Error: " + e.Message);
            }
            return true;
        }
    }
}
