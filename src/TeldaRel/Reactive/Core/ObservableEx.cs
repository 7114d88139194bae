using System;
using UniRx;

namespace TeldaRel.Reactive.Core
{
    public static class ObservableEx
    {
        /// <summary>
        /// For each value of the source, takes a resource, runs the factory's observable and disposes of
        /// the resource when that observable ends (completes, fails or is unsubscribed).
        /// </summary>
        public static IObservable<TDest> Using<TSource, TDest>(IObservable<TSource> source, Func<TSource, IObservable<TDest>> observableFactory, Func<TSource, IDisposable> resourceFactory)
        {
            return source.SelectMany(x => System.Reactive.Linq.Observable.Using(() => resourceFactory(x), _ => observableFactory(x)));
        }
    }
}
