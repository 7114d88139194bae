using System.Collections.Generic;

namespace Mana.Library
{
    public static class LinkedListExtensions
    {
        /// <summary>
        /// Moves the first node holding the value to the end of the list (adds it when missing).
        /// </summary>
        public static void MoveToLast<T>(this LinkedList<T> list, T value)
        {
            list.Remove(value);
            list.AddLast(value);
        }
    }
}
