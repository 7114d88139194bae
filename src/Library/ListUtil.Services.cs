using System.Collections.Generic;

namespace Mana.Library
{
    public static partial class ListUtil
    {
        private static readonly System.Random servicesRandom = new System.Random();

        public static bool IsNullOrEmpty<T>(IList<T> list)
        {
            return list == null || list.Count == 0;
        }

        /// <summary>
        /// One element picked at random; default(T) from an empty list.
        /// </summary>
        public static T RandomElementAt<T>(this IList<T> list)
        {
            return list.Count == 0 ? default(T) : list[servicesRandom.Next(list.Count)];
        }
    }
}
