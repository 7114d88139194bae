using System.Text.RegularExpressions;

namespace Mana.Library
{
    /// <summary>
    /// Helpers for localized texts. A text picks a singular or plural form by a replacement value
    /// with "{N:singular|plural}", N being the index of the replacement: "{0} {0:card|cards}"
    /// with 1 gives "{0} card", with 3 "{0} cards". The forms may hold placeholders themselves.
    /// </summary>
    public static class LocalizationHelper
    {
        private static readonly Regex _pluralPattern = new Regex(@"\{(\d+):([^{}|]*)\|([^{}]*)\}");

        public static string ReplacePluralText(string text, params object[] replacement)
        {
            if (string.IsNullOrEmpty(text) || replacement == null)
            {
                return text;
            }
            return _pluralPattern.Replace(text, match =>
            {
                int index = int.Parse(match.Groups[1].Value);
                if (index >= replacement.Length)
                {
                    return match.Value;
                }
                decimal value;
                bool isNumber = decimal.TryParse(System.Convert.ToString(replacement[index], System.Globalization.CultureInfo.InvariantCulture),
                    System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value);
                return isNumber && value == 1 ? match.Groups[2].Value : match.Groups[3].Value;
            });
        }
    }
}
