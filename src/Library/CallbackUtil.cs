/*
 * Invokes an optional delegate, plain or with one argument, and does nothing when it is null.
 */
using System;

namespace Mana.Library
{
    /// <summary>
    /// Calls a callback that may be null.
    /// </summary>
    public static class CallbackUtil
    {
        public static void Run(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// arg is passed as given, null or default included.
        /// </summary>
        public static void Run<T>(Action<T> callback, T arg)
        {
            if (callback != null)
            {
                callback(arg);
            }
        }
    }
}
