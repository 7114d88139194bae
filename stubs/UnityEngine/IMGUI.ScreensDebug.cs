// Stand-in for Unity's immediate-mode GUI (Unity engine, not rebuilt): the members the toasts of the debug menus call; nothing is drawn, sizes come from the text and the font size.
namespace UnityEngine
{
    public static partial class GUI
    {
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
    }

    public partial class GUIStyle
    {
        /// <summary>
        /// The size the content takes in this style with no font to measure: each character half the font
        /// size wide, each line the font size high (Unity's default size 13 where the style sets none).
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            float size = fontSize > 0 ? fontSize : 13;
            string text = content != null && content.text != null ? content.text : string.Empty;
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = System.Math.Max(longest, line.Length);
            }
            return new Vector2(longest * size * 0.5f, lines.Length * size);
        }
    }
}
