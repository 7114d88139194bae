/*
 * Splits text into tokens at the points where a line may break, following kinsoku-style rules.
 * Characters barred from starting a line stay with the token before them, and characters barred
 * from ending a line stay with the token after them. Runs of non-separable characters are also
 * kept together. GetTokenList appends characters one at a time and asks _ShouldTokenize after each
 * one whether a break may follow it. The three character sets from the constructor are stored as
 * dictionaries used only for membership tests.
 */
using System.Text;
using System.Linq;
using System.Collections.Generic;

namespace Mana.Framework.UI
{
    public class HyphenationTokenizer
    {
        private readonly Dictionary<char, bool> _hypFront;
        private readonly Dictionary<char, bool> _hypBack;
        private readonly Dictionary<char, bool> _hypSeparation;

        public HyphenationTokenizer(char[] hypFront, char[] hypBack, char[] hypSeparation)
        {
            // Distinct runs first because ToDictionary throws on a repeated key, so duplicate
            // characters in an argument are allowed. A null array still throws.
            this._hypFront = hypFront.Distinct().ToDictionary(c => c, c => true);
            this._hypBack = hypBack.Distinct().ToDictionary(c => c, c => true);
            this._hypSeparation = hypSeparation.Distinct().ToDictionary(c => c, c => true);
        }

        public List<string> GetTokenList(string targetText)
        {
            var tokenList = new List<string>();
            var sb = new StringBuilder();
            // Stands in for the missing neighbour at either end of the text. Unless '\0' appears
            // in a set, it never triggers a rule.
            var lastC = '\0';

            for (var i = 0; i < targetText.Length; i++)
            {
                var c = targetText[i];
                var nextC = i < targetText.Length - 1 ? targetText[i + 1] : lastC;
                var prevC = i > 0 ? targetText[i - 1] : lastC;

                sb.Append(c);
                var isLastChar = i == targetText.Length - 1;
                // Example with hypBack "(" and hypFront ")" on "a(b)": 'a' breaks, '(' joins
                // forward, 'b' joins because ')' follows, and ')' ends the text, giving ["a",
                // "(b)"]. The last character always closes a token, so the tokens concatenate back
                // to the input, and an empty string yields an empty list.
                if (this._ShouldTokenize(prevC, c, nextC, isLastChar))
                {
                    tokenList.Add(sb.ToString());
                    sb = new StringBuilder();
                }
            }
            return tokenList;
        }

        private bool _IsHypFront(char c)
        {
            return this._hypFront.ContainsKey(c);
        }

        private bool _IsHypBack(char c)
        {
            return this._hypBack.ContainsKey(c);
        }

        private bool _IsHypSeparation(char c)
        {
            return this._hypSeparation.ContainsKey(c);
        }

        /// <summary>
        /// The checks run in this order and the first match wins. The last character overrides
        /// every rule.
        /// </summary>
        private bool _ShouldTokenize(char prevChar, char currentChar, char nextChar, bool isLastChar)
        {
            // 通常処理
            if (isLastChar)
            {
                return true;
            }

            // 1. 分離禁止文字が連続する場合は分離しない。
            if (_IsHypSeparation(currentChar) && _IsHypSeparation(nextChar))
            {
                return false;
            }

            // 2. 行末禁則文字は次の文字と結合する。
            if (_IsHypBack(currentChar))
            {
                return false;
            }

            // 3. 行頭禁則文字は前の文字と結合する。
            if (_IsHypFront(nextChar))
            {
                return false;
            }

            return true;
        }
    }
}
