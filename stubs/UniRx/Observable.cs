// Stand-in for UniRx.Observable (UniRx library): the factory methods the game calls, handing the work on
// to System.Reactive.Linq.Observable; the time-based ones run on the Unity host's frame loop.
using System;
using System.Collections.Generic;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<T> Return<T>(T value)
        {
            return RxObservable.Return(value, System.Reactive.Concurrency.ImmediateScheduler.Instance);
        }

        public static IObservable<Unit> ReturnUnit()
        {
            return Return(Unit.Default);
        }

        public static IObservable<T> Throw<T>(Exception error)
        {
            return RxObservable.Throw<T>(error, System.Reactive.Concurrency.ImmediateScheduler.Instance);
        }

        public static IObservable<T> Empty<T>()
        {
            return RxObservable.Empty<T>(System.Reactive.Concurrency.ImmediateScheduler.Instance);
        }

        public static IObservable<T> Never<T>()
        {
            return RxObservable.Never<T>();
        }

        public static IObservable<T> Defer<T>(Func<IObservable<T>> observableFactory)
        {
            return RxObservable.Defer(observableFactory);
        }

        /// <summary>The subscribe function may return null when there is nothing to dispose.</summary>
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return RxObservable.Create<T>(observer => subscribe(observer) ?? Disposable.Empty);
        }

        /// <summary>Runs the action on the thread pool; emits Unit and completes when it has run.</summary>
        public static IObservable<Unit> Start(Action action)
        {
            return Start(() =>
            {
                action();
                return Unit.Default;
            });
        }

        /// <summary>Runs the function on the thread pool; emits its result and completes.</summary>
        public static IObservable<T> Start<T>(Func<T> function)
        {
            return RxObservable.Start(function, Scheduler.ThreadPool);
        }

        /// <summary>Combines the sources element by element: the i-th list holds the i-th value of each source.</summary>
        public static IObservable<IList<T>> Zip<T>(params IObservable<T>[] sources)
        {
            return RxObservable.Zip(sources);
        }

        /// <summary>Emits the last value of every source, in the given order, once all have completed.</summary>
        public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
        {
            if (sources.Length == 0)
            {
                return Return(new T[0]);
            }
            var lasts = new IObservable<T>[sources.Length];
            for (int i = 0; i < sources.Length; i++)
            {
                lasts[i] = RxObservable.LastAsync(sources[i]);
            }
            return RxObservable.Select(RxObservable.Zip(lasts), values =>
            {
                var array = new T[values.Count];
                values.CopyTo(array, 0);
                return array;
            });
        }
    }
}
