using System.Collections.Generic;

namespace Mana.Library
{
    public static partial class ListUtil
    {
        /// <summary>
        /// One element of the list chosen with the given random (the same seed picks the same element); the
        /// list must not be empty.
        /// </summary>
        public static T RandomElementAt<T>(this IList<T> list, System.Random random)
        {
            MANA_ASSERT.IsTrue(list.Count > 0, Mana.Model.Config.ErrorCode.INVALID_PARAMETERS, "空のリストから要素は選べません");
            return list[random.Next(list.Count)];
        }
    }
}
