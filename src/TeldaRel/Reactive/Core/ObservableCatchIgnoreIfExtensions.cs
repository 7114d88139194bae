using System;
using TeldaRel.Transaction;
using UniRx;

namespace TeldaRel.Reactive.Core
{
	public static class ObservableCatchIgnoreIfExtensions
	{
		/// <summary>
		/// CatchIgnoreIf for the game server's errors, so that callers may leave the lambdas'
		/// parameter type out: a SakashoException for which predicate holds goes to onError and the
		/// sequence then ends without it; other errors pass on.
		/// </summary>
		public static IObservable<T> CatchIgnoreIf<T>(this IObservable<T> source, Func<SakashoException, bool> predicate, Action<SakashoException> onError)
		{
			return ObservableRetryExtensions.CatchIgnoreIf<T, SakashoException>(source, predicate, onError);
		}
	}
}
