using System.Collections.Generic;

namespace Mana.Library
{
    public static partial class ListUtil
    {
        /// <summary>
        /// One element picked at random (with the given generator, or a new one); the list must not be empty.
        /// </summary>
        public static T RandomElementAt<T>(this IList<T> list, System.Random random = null)
        {
            System.Random r = random ?? new System.Random();
            return list[r.Next(list.Count)];
        }
    }
}
