using System;
using TeldaRel.Transaction;
using UniRx;

namespace TeldaRel.Reactive.Core
{
	public static class ObservableCatchIgnoreIfExtensions
	{
		/// <summary>
		/// An error of type TException for which predicate holds goes to onError and the sequence
		/// then ends without it; other errors pass on.
		/// </summary>
		public static IObservable<T> CatchIgnoreIf<T, TException>(this IObservable<T> source, Func<TException, bool> predicate, Action<TException> onError)
			where TException : Exception
		{
			return source.Catch<T, TException>(e =>
			{
				if (!predicate(e))
				{
					return Observable.Throw<T>(e);
				}
				if (onError != null)
				{
					onError(e);
				}
				return Observable.Empty<T>();
			});
		}

		/// <summary>
		/// The same for the game server's errors, the case the callers name most.
		/// </summary>
		public static IObservable<T> CatchIgnoreIf<T>(this IObservable<T> source, Func<SakashoException, bool> predicate, Action<SakashoException> onError)
		{
			return CatchIgnoreIf<T, SakashoException>(source, predicate, onError);
		}
	}
}
