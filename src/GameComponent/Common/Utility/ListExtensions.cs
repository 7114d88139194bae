using System.Collections.Generic;

namespace Mana.GameComponent.Common.Utility
{
    public static class ListExtensions
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// Puts the elements in a random order, in place (Fisher-Yates), with the given generator or a shared one.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list, System.Random random = null)
        {
            System.Random r = random ?? _random;
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = r.Next(i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
