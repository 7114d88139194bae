using System.Collections.Generic;

namespace Mana.Library
{
    public static partial class ListUtil
    {
        private static readonly System.Random _sharedRandom = new System.Random();

        /// <summary>
        /// One element of the list chosen at random (with the given random, else a shared one); the list must
        /// not be empty.
        /// </summary>
        public static T RandomElementAt<T>(this IList<T> list, System.Random random = null)
        {
            MANA_ASSERT.IsTrue(list.Count > 0, Mana.Model.Config.ErrorCode.INVALID_PARAMETERS, "空のリストから要素は選べません");
            return list[(random ?? _sharedRandom).Next(list.Count)];
        }
    }
}
