// Stand-in for UniRx's FirstOrDefault operator (UniRx library, UniRx.Observable): handed on to System.Reactive.
using System;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        /// <summary>
        /// The first value, or the type's default when the source completes without one.
        /// </summary>
        public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source)
        {
            return RxObservable.FirstOrDefaultAsync(source);
        }
    }
}
