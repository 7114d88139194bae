/*
 * Builds one regex that matches any of several group patterns.
 */
using System.Text.RegularExpressions;
using System.Linq;

namespace Mana.Framework.AssetDownload {
    
    public class AssetGroupResolver {
        /// <summary>
        /// 構築済みの正規表現から、Unityがアセットパスからグループ名を得るのに使う正規表現そのままの文字列を生成します。
        /// </summary>
        /// <param name="regextGroups">構築済みの正規表現</param>
        /// <returns>|で区切られた正規表現</returns>
        public static Regex Resolve(string[] regextGroups) {
            // Wrapping each pattern in parentheses keeps its own alternation inside it: {"a",
            // "b|c"} becomes "(a)|(b|c)".
            return new Regex(string.Join("|", regextGroups.Select(r => string.Format("({0})", r)).ToArray()));
        }
    }
}
