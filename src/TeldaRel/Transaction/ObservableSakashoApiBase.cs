using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// One Sakasho request as an observable: TransactionManager starts it, the answer is parsed into one T and
	/// completion (or the error), and every subscriber, before or after the answer, gets that outcome.
	/// </summary>
	public abstract class ObservableSakashoApiBase<T> : IObservable<T>, ITransactionRequest where T : SakashoResponseBase
	{
		private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
		private bool _done;
		private bool _hasValue;
		private T _value;
		private System.Exception _error;

		protected abstract ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler);

		protected abstract T Parse(IDictionary dict);

		protected virtual ISakashoSubject CreateSakashoSubject()
		{
			return new SakashoSubject();
		}

		/// <summary>
		/// Queues this request with TransactionManager and returns it to subscribe to.
		/// </summary>
		public IObservable<T> EnqueueOrStart()
		{
			TransactionManager.EnqueueOrStart(this);
			return this;
		}

		public void Start(System.Action completed)
		{
			var sakashoSubject = CreateSakashoSubject();
			sakashoSubject.AsObservable().Subscribe(
				dict =>
				{
					try
					{
						_value = Parse(dict);
						_hasValue = true;
					}
					catch (System.Exception e)
					{
						_error = e;
					}
				},
				e => { _error = e; Finish(completed); },
				() => Finish(completed));
			SendSakashoRequest(sakashoSubject);
		}

		private void Finish(System.Action completed)
		{
			if (_done)
			{
				return;
			}
			_done = true;
			completed();
			var observers = _observers.ToArray();
			_observers.Clear();
			foreach (var observer in observers)
			{
				Deliver(observer);
			}
		}

		private void Deliver(IObserver<T> observer)
		{
			if (_error != null)
			{
				observer.OnError(_error);
				return;
			}
			if (_hasValue)
			{
				observer.OnNext(_value);
			}
			observer.OnCompleted();
		}

		public System.IDisposable Subscribe(IObserver<T> observer)
		{
			if (_done)
			{
				Deliver(observer);
				return Disposable.Empty;
			}
			_observers.Add(observer);
			return Disposable.Create(() => _observers.Remove(observer));
		}
	}
}
