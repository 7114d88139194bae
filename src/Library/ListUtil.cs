using System.Collections.Generic;

namespace Mana.Library
{
    /// <summary>
    /// List helpers: shuffling in place (Fisher-Yates) with a given generator, so that a seeded
    /// battle shuffles the same way on every device.
    /// </summary>
    public static partial class ListUtil
    {
        /// <summary>
        /// Shuffles the list in place; a null generator means a new unseeded one.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list, System.Random random = null)
        {
            if (random == null)
            {
                random = new System.Random();
            }
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
        }

        public static void Shuffle<T>(this List<T> list, System.Random random = null)
        {
            Shuffle((IList<T>)list, random);
        }
    }
}
