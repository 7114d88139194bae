// Stand-in for UnityEngine.Font.RequestCharactersInTexture (Unity engine, not rebuilt: no glyph texture): the characters asked for are recorded on the font.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class FontExtensions
    {
        private static readonly ConditionalWeakTable<Font, HashSet<string>> s_requested = new ConditionalWeakTable<Font, HashSet<string>>();

        public static void RequestCharactersInTexture(this Font font, string characters, int size = 0, FontStyle style = FontStyle.Normal)
        {
            HashSet<string> set = s_requested.GetOrCreateValue(font);
            foreach (char c in characters)
            {
                set.Add(c + "@" + size);
            }
        }
    }
}
