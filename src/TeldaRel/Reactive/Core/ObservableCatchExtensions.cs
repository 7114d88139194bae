using UniRx;

namespace TeldaRel.Reactive.Core
{
	public static class ObservableCatchExtensions
	{
		/// <summary>
		/// Handles an error of type TException for which predicate holds with errorHandler; other errors pass on.
		/// </summary>
		public static IObservable<T> CatchIf<T, TException>(this IObservable<T> source, System.Predicate<TException> predicate, System.Func<TException, IObservable<T>> errorHandler)
			where TException : System.Exception
		{
			return source.Catch<T, TException>(e => predicate(e) ? errorHandler(e) : Observable.Throw<T>(e));
		}
	}
}
