/*
 * Turns a master-data skill description with inline reference tokens into display text. Card
 * tokens become card names and keyword tokens become formatted keyword titles, and each resolved
 * reference is recorded in a list as a side effect. Replaced and Linked are both computed lazily
 * on first read. Linked builds on Replaced and adds color tags around referenced names, so the
 * reference lists stay empty until one of the two has been read.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mana.Model.Card;
using Mana.Model.MasterData;
using UnityEngine;

namespace Mana.Model.Battle.Skill
{
    public class SkillDescription
    {
        /// <summary>
        /// Matches tokens like [[Card:123]] and captures the digits as CardId.
        /// </summary>
        private const string CARD_PATTERN = @"\[\[Card:(?<CardId>\d+?)\]\]";
        /// <summary>
        /// Matches [[Keyword:Key]] or [[Keyword:Key|a,b]]. The part after the pipe is optional and
        /// is captured as Args.
        /// </summary>
        private const string KEYWORD_PATTERN = @"\[\[Keyword:(?<KeywordKey>.+?)(\|(?<Args>.*?))?\]\]";

        private const string LINK_COLOR = "#33beff";

        private readonly string _raw;
        private string _replaced;
        private string _linked;
        private List<CardInfo> _referredCardInfoList = new List<CardInfo>();
        private List<ReferredKeywordInfo> _referredKeywordInfoList = new List<ReferredKeywordInfo>();

        private Dictionary<string, SkillKeywordModel> _keyToSkillKeywordModelMap = new Dictionary<string, SkillKeywordModel>();

        public SkillDescription(string rawDescription, Dictionary<string, SkillKeywordModel> keyToSkillKeywordModelMap)
        {
            this._keyToSkillKeywordModelMap = keyToSkillKeywordModelMap;
            _raw = rawDescription;
        }

        public bool HasReferrer
        {
            get
            {
                return _referredCardInfoList.Count > 0 || _referredKeywordInfoList.Count > 0;
            }
        }

        public string Raw
        {
            get { return _raw; }
        }

        public string Replaced
        {
            get
            {
                // The cache check treats an empty string as not computed, so an empty result is
                // computed again on the next read.
                if (string.IsNullOrEmpty(_replaced))
                {
                    _replaced = _GetReplaced();
                }
                return _replaced;
            }
        }

        public string Linked
        {
            get
            {
                if (string.IsNullOrEmpty(_linked))
                {
                    _linked = _GetLinked();
                }
                return _linked;
            }
        }

        public List<CardInfo> ReferredCardInfoList
        {
            get { return _referredCardInfoList; }
        }

        public List<ReferredKeywordInfo> ReferredKeywordInfoList
        {
            get { return _referredKeywordInfoList; }
        }

        private string _GetReplaced()
        {
            string result = _raw;

            // カード参照の置き換え
            result = Regex.Replace(result, CARD_PATTERN, _CardReplacer);

            // キーワード参照の置き換え
            result = Regex.Replace(result, KEYWORD_PATTERN, _KeywordReplacer);

            return result;
        }

        private string _CardReplacer(Match m)
        {
            uint cardId;
            // The pattern guarantees digits, so parsing fails only for values beyond uint range or
            // for non-ASCII digits that \d also matches. The token is then kept visible in debug
            // builds and removed otherwise.
            if (uint.TryParse(m.Groups["CardId"].Value, out cardId))
            {
                CardInfo cardInfo = CardInfo.Create(cardId);
                _referredCardInfoList.Add(cardInfo);
                return cardInfo.Name;
            }

            if (Debug.isDebugBuild) return m.Value;

            return string.Empty;
        }

        private string _KeywordReplacer(Match m)
        {
            string keywordKey = m.Groups["KeywordKey"].Value;
            string argsString = m.Groups["Args"].Value;

            // Without an Args group the value is empty and Split yields one empty string, so {0}
            // formats as empty. For example, |3,5 gives args ["3","5"].
            string[] args = argsString.Split(',');

            // Throws KeyNotFoundException when the key is absent from the map supplied at
            // construction.
            SkillKeywordModel keywordModel = _keyToSkillKeywordModelMap[keywordKey];
            // Name and Description are format strings, so a placeholder index beyond the number of
            // supplied args throws FormatException.
            string title = string.Format(keywordModel.Name, args);
            string description = string.Format(keywordModel.Description, args);

            var keywordInfo = new ReferredKeywordInfo(title, description);
            _referredKeywordInfoList.Add(keywordInfo);
            return keywordInfo.titleText;
        }

        private string _GetLinked()
        {
            // Reading Replaced here fills the reference lists before they are iterated below.
            string description = Replaced;

            // カード参照にリンク色をつける
            ReferredCardInfoList.ForEach(cardInfo =>
            {
                // Replace affects every occurrence of the name anywhere in the text, not only
                // where the token stood.
                description = description.Replace(cardInfo.Name,
                    string.Format("<color={0}>{1}</color>", LINK_COLOR, cardInfo.Name));
            });

            // キーワード参照にリンク色をつける
            ReferredKeywordInfoList.ForEach(keywordInfo =>
            {
                description = description.Replace(keywordInfo.titleText,
                    string.Format("<color={0}>{1}</color>", LINK_COLOR, keywordInfo.titleText));
            });

            return description;
        }
    }

    public class ReferredKeywordInfo
    {
        public readonly string titleText;
        public readonly string descriptionText;

        public ReferredKeywordInfo(string titleText, string descriptionText)
        {
            this.titleText = titleText;
            this.descriptionText = descriptionText;
        }
    }
}
