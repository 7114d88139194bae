// Stand-in for UnityEngine.ColorUtility (Unity engine, not rebuilt): HTML color strings to and from Color.
namespace UnityEngine
{
    /// <summary>
    /// Unity's ToHtmlStringRGB and ToHtmlStringRGBA have no counterpart here.
    /// </summary>
    public static class ColorUtility
    {
        /// <summary>
        /// A short name table: Unity also accepts names such as orange, purple and lime, which
        /// return false here.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, Color> s_named = new System.Collections.Generic.Dictionary<string, Color>
        {
            { "red", Color.red }, { "green", new Color(0f, 0.5019608f, 0f, 1f) }, { "blue", Color.blue },
            { "white", Color.white }, { "black", Color.black }, { "yellow", new Color(1f, 1f, 0f, 1f) },
            { "cyan", Color.cyan }, { "magenta", Color.magenta }, { "gray", new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f) },
            { "grey", new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f) }, { "clear", Color.clear }
        };

        // "#RGB", "#RRGGBB", "#RGBA", "#RRGGBBAA" or a color name.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.black;
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }
            if (htmlString[0] != '#')
            {
                return s_named.TryGetValue(htmlString.ToLowerInvariant(), out color);
            }
            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (char ch in hex)
                {
                    sb.Append(ch).Append(ch);
                }
                hex = sb.ToString();
            }
            if (hex.Length != 6 && hex.Length != 8)
            {
                return false;
            }
            uint v;
            if (!uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out v))
            {
                return false;
            }
            if (hex.Length == 6)
            {
                v = (v << 8) | 0xFF;
            }
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
    }
}
