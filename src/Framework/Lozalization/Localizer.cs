/*
 * Keeps a map from text key to text and formats entries on request. SetTextMap stores the given
 * dictionary itself as the map. UpdateTextMap writes each incoming pair over it, overwriting
 * matching keys and keeping the rest, so SetTextMap must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.Framework.Lozalization
{
    public class Localizer
    {
        /// <summary>
        /// テキスト情報のマップ[テキストID,Text]
        /// </summary>
        Dictionary<string, string> _TextMap { get; set; }

        /// <summary>
        /// 使用するテキスト情報を更新する
        /// </summary>
        public void SetTextMap(Dictionary<string, string> textMap)
        {
            _TextMap = textMap;
        }

        /// <summary>
        /// 使用するテキスト情報を更新する
        /// </summary>
        public void UpdateTextMap(Dictionary<string, string> textMap)
        {
            for (int i = 0; i < textMap.Count; i++)
            {
                var textData = textMap.ElementAt(i);
                string key = textData.Key;
                string value = textData.Value;
                _TextMap[key] = value;
            }
        }

        /// <summary>
        /// 対象のmasterdata_idのテキスト情報を返すメソッド
        /// </summary>
        public string GetText(string key, params object[] replacement)
        {
            // The indexer throws KeyNotFoundException for an unknown key, so callers check
            // ContainsKey first.
            string text = _TextMap[key];
            string formatText = string.Empty;
            string plural = Mana.Library.LocalizationHelper.ReplacePluralText(text, replacement);
            try
            {
                // Example: if the plural step yields "{0}/{1}" and replacement is {5, 10}, the
                // result is "5/10"; with only {5}, Format throws.
                formatText = string.Format(plural, replacement);
            }
            catch (FormatException e)
            {
                // Outside debug builds the error is swallowed and the empty string set above is
                // returned.
                if (Debug.isDebugBuild)
                {
                    throw new System.Exception(
                        string.Format("[置換エラー] テキストキー: {0}, 置換元のテキスト: {1}, 置換前処理後のテキスト: {2}, 置換に使う変数の数: {3}, 置換に使う変数: {4}, システムメッセージ: {5}",
                            key, text, plural, replacement.Length, string.Join(",", replacement.Cast<string>().ToArray()), e.Message));
                }
            }
            return formatText;
        }

        /// <summary>
        /// キーのテキストを持っているか
        /// </summary>
        public bool ContainsKey(string key)
        {
            return _TextMap.ContainsKey(key);
        }
    }
}
