using System;
using UniRx;

namespace TeldaRel.Reactive.Core
{
    public static class ObservableRetryExtensions
    {
        /// <summary>
        /// An error of type TException for which the predicate holds is handed to the handler and ends
        /// the sequence quietly; other errors pass on.
        /// </summary>
        public static IObservable<T> CatchIgnoreIf<T, TException>(this IObservable<T> source, Func<TException, bool> predicate, Action<TException> errorHandler)
            where TException : Exception
        {
            return source.Catch<T, TException>(e =>
            {
                if (!predicate(e))
                {
                    return Observable.Throw<T>(e);
                }
                errorHandler(e);
                return System.Reactive.Linq.Observable.Empty<T>();
            });
        }

        /// <summary>
        /// On an error of type TException, subscribes to the source again once the retry trigger made
        /// from the error emits; when the trigger fails, that error ends the sequence.
        /// </summary>
        public static IObservable<T> RetryBy<T, TException>(this IObservable<T> source, Func<TException, IObservable<Unit>> retryTrigger)
            where TException : Exception
        {
            return source.Catch<T, TException>(e => retryTrigger(e).Take(1).SelectMany(_ => source.RetryBy(retryTrigger)));
        }
    }
}
