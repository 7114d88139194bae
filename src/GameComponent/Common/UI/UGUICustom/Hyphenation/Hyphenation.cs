using System.Text;
using Mana.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.UGUICustom.Hyphenation
{
    /// <summary>
    /// Sets text on the Text of this GameObject with line breaks placed between tokens, so that
    /// kinsoku characters never start or end a line and words are not cut.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class Hyphenation : MonoBehaviour
    {
        // 行頭禁則 / 行末禁則 / 分離禁止
        private static readonly char[] _HYP_FRONT = ",)]}、〕〉》」』】〙〗〟’”｠»ゝゞーァィゥェォッャュョヮヵヶぁぃぅぇぉっゃゅょゎゕゖㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇺㇻㇼㇽㇾㇿ々〻‐゠–〜？!?‼⁇⁈⁉・:;。.）".ToCharArray();
        private static readonly char[] _HYP_BACK = "(（[｛〔〈《「『【〘〖〝‘“｟«".ToCharArray();
        private static readonly char[] _HYP_SEPARATION = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ—…‥〳〴〵".ToCharArray();

        private static HyphenationTokenizer _tokenizer;

        private Text _text;

        private Text _Text
        {
            get
            {
                if (_text == null)
                {
                    _text = GetComponent<Text>();
                }
                return _text;
            }
        }

        /// <summary>
        /// Lays out the text for the width of the Text's rect (a character is fontSize wide here);
        /// without a width, the text is set as it is.
        /// </summary>
        public void SetText(string text)
        {
            if (_tokenizer == null)
            {
                _tokenizer = new HyphenationTokenizer(_HYP_FRONT, _HYP_BACK, _HYP_SEPARATION);
            }
            RectTransform rect = _Text.rectTransform;
            float width = rect != null ? rect.rect.width : 0f;
            if (string.IsNullOrEmpty(text) || width <= 0f || _Text.fontSize <= 0)
            {
                _Text.text = text;
                return;
            }
            int charsPerLine = Mathf.Max(1, (int)(width / _Text.fontSize));
            StringBuilder sb = new StringBuilder();
            int lineLength = 0;
            foreach (string token in _tokenizer.GetTokenList(text))
            {
                if (token.StartsWith("\n"))
                {
                    lineLength = 0;
                }
                else if (lineLength > 0 && lineLength + token.Length > charsPerLine)
                {
                    sb.Append('\n');
                    lineLength = 0;
                }
                sb.Append(token);
                int lastBreak = token.LastIndexOf('\n');
                lineLength = lastBreak >= 0 ? token.Length - lastBreak - 1 : lineLength + token.Length;
            }
            _Text.text = sb.ToString();
        }
    }
}
