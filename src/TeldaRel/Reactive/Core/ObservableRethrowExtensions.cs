using System;
using UniRx;

namespace TeldaRel.Reactive.Core
{
	public static class ObservableRethrowExtensions
	{
		/// <summary>
		/// An error of type TException for which predicate holds is replaced by the error converter makes of it; other
		/// errors pass on as they are.
		/// </summary>
		public static IObservable<T> RethrowIf<T, TException, TNewException>(this IObservable<T> source, Func<TException, bool> predicate, Func<TException, TNewException> converter)
			where TException : Exception
			where TNewException : Exception
		{
			return source.Catch<T, TException>(e => Observable.Throw<T>(predicate(e) ? (Exception)converter(e) : e));
		}
	}
}
