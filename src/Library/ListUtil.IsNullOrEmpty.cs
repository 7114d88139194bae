/*
 * Treats a null list and an empty one alike, both giving true.
 */
using System.Collections.Generic;

namespace Mana.Library
{
    public static partial class ListUtil
    {
        public static bool IsNullOrEmpty<T>(IList<T> list)
        {
            return list == null || list.Count == 0;
        }
    }
}
