using System.Collections;
using UniRx;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// Turns one Sakasho answer into one value (the parsed JSON object) and completion, or a SakashoException.
	/// Subclasses override OnError to raise a request's own exception type.
	/// </summary>
	public class SakashoSubject : ISakashoSubject
	{
		protected Subject<IDictionary> subject = new Subject<IDictionary>();

		public SakashoSubject()
		{
		}

		public IObservable<IDictionary> AsObservable()
		{
			return subject.AsObservable();
		}

		public virtual void OnSuccess(string json)
		{
			var parsed = MiniJSON.Json.Deserialize(json) as IDictionary;
			subject.OnNext(parsed ?? new System.Collections.Generic.Dictionary<string, object>());
			subject.OnCompleted();
		}

		public virtual void OnError(SakashoError sakashoError)
		{
			subject.OnError(new SakashoException(sakashoError));
		}
	}
}
