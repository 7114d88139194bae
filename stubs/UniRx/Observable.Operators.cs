// Stand-in for UniRx's operators (UniRx library, extension methods of UniRx.Observable): each hands the work
// on to System.Reactive.Linq.Observable. Subscribe(onNext, ...) comes from System.ObservableExtensions.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<T> AsObservable<T>(this IObservable<T> source)
        {
            return RxObservable.AsObservable(source);
        }

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source)
        {
            return RxObservable.Select(source, _ => Unit.Default);
        }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
        {
            return RxObservable.Select(source, selector);
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return RxObservable.Where(source, predicate);
        }

        /// <summary>After each value of the source, subscribes to the other sequence.</summary>
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, IObservable<TR> other)
        {
            return RxObservable.SelectMany(source, other);
        }

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return RxObservable.SelectMany(source, selector);
        }

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IEnumerable<TR>> selector)
        {
            return RxObservable.SelectMany(source, selector);
        }

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
        {
            return RxObservable.Do(source, onNext);
        }

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return RxObservable.Do(source, onNext, onError);
        }

        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError)
        {
            return RxObservable.Do(source, _ => { }, onError);
        }

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted)
        {
            return RxObservable.Do(source, _ => { }, onCompleted);
        }

        public static IObservable<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> errorHandler)
            where TException : Exception
        {
            return RxObservable.Catch(source, errorHandler);
        }

        /// <summary>Ends the sequence quietly on any error.</summary>
        public static IObservable<T> CatchIgnore<T>(this IObservable<T> source)
        {
            return RxObservable.Catch<T, Exception>(source, _ => Empty<T>());
        }

        /// <summary>Ends the sequence quietly on an error of the given type, after passing it to errorAction.</summary>
        public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction)
            where TException : Exception
        {
            return RxObservable.Catch<T, TException>(source, e =>
            {
                errorAction(e);
                return Empty<T>();
            });
        }

        /// <summary>
        /// On an error of the given type, calls onError and subscribes to the source again; the error of the
        /// retryCount-th failure is passed on. Other errors are passed on at once.
        /// </summary>
        public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError, int retryCount)
            where TException : Exception
        {
            return OnErrorRetry(source, onError, retryCount, TimeSpan.Zero);
        }

        /// <summary>As OnErrorRetry, subscribing again once delay has passed on Time.time.</summary>
        public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError, int retryCount, TimeSpan delay)
            where TException : Exception
        {
            return Defer(() =>
            {
                int failures = 0;
                IObservable<T> attempt = null;
                attempt = RxObservable.Catch<T, TException>(source, e =>
                {
                    onError(e);
                    failures++;
                    if (failures >= retryCount)
                    {
                        return Throw<T>(e);
                    }
                    return delay > TimeSpan.Zero ? RxObservable.SelectMany(Timer(delay), _ => attempt) : attempt;
                });
                return attempt;
            });
        }

        public static IObservable<T> First<T>(this IObservable<T> source)
        {
            return RxObservable.FirstAsync(source);
        }

        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            return RxObservable.Take(source, count);
        }

        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
        {
            return RxObservable.TakeUntil(source, other);
        }

        public static IObservable<T> SkipUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
        {
            return RxObservable.SkipUntil(source, other);
        }

        public static IObservable<T> Repeat<T>(this IObservable<T> source)
        {
            return RxObservable.Repeat(source);
        }

        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count)
        {
            return RxObservable.Buffer(source, count);
        }

        public static IObservable<T> Merge<T>(this IEnumerable<IObservable<T>> sources)
        {
            return RxObservable.Merge(sources);
        }

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
        {
            return RxObservable.DistinctUntilChanged(source);
        }

        public static IObservable<T> SubscribeOn<T>(this IObservable<T> source, System.Reactive.Concurrency.IScheduler scheduler)
        {
            return RxObservable.SubscribeOn(source, scheduler);
        }

        public static IConnectableObservable<T> Publish<T>(this IObservable<T> source)
        {
            return RxObservable.Publish(source);
        }

        public static IObservable<T> RefCount<T>(this IConnectableObservable<T> source)
        {
            return RxObservable.RefCount(source);
        }
    }
}
