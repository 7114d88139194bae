using System;

namespace Mana.Library
{
    /// <summary>
    /// Calls a callback that may be null, as an extension of the callback.
    /// </summary>
    public static class ActionExtensions
    {
        public static void Run(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void Run<T>(this Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }
    }
}
