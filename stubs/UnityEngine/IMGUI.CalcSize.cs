// Stand-in for Unity's immediate-mode GUI (Unity engine, not rebuilt): the members the game's toast calls; the size of a text is measured from its characters and font size.
namespace UnityEngine
{
    public static partial class GUI
    {
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
    }

    public partial class GUIStyle
    {
        private const int DefaultFontSize = 13;

        /// <summary>
        /// The size the content's text takes in this style: half the font size for each narrow character and the
        /// whole font size for a wide one (CJK), the longest line wide, one line height (1.2 times the font size)
        /// per line.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize > 0 ? fontSize : DefaultFontSize;
            string text = content == null || content.text == null ? string.Empty : content.text;
            string[] lines = text.Split('\n');
            float width = 0f;
            foreach (string line in lines)
            {
                float lineWidth = 0f;
                foreach (char c in line)
                {
                    lineWidth += c < 0x1100 ? size * 0.5f : size;
                }
                width = Mathf.Max(width, lineWidth);
            }
            return new Vector2(width, lines.Length * size * 1.2f);
        }
    }
}
