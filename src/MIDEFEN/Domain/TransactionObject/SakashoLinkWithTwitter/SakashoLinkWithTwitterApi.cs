using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject.SakashoLinkWithTwitter
{
	/// <summary>
	/// Links the player's account to the Twitter user signed in; isOverwritable is passed to the server unchanged.
	/// Failures arrive as SakashoLinkWithTwitterException.
	/// </summary>
	public class SakashoLinkWithTwitterApi : ObservableSakashoApiBase<SakashoLinkWithTwitterApi.Result>
	{
		public class Result : SakashoResponseBase
		{
		}

		private class Subject : SakashoSubject
		{
			public override void OnError(SakashoError sakashoError)
			{
				subject.OnError(new SakashoLinkWithTwitterException(sakashoError));
			}
		}

		private bool _isOverwritable;

		public SakashoLinkWithTwitterApi(bool isOverwritable)
		{
			_isOverwritable = isOverwritable;
		}

		protected override ISakashoSubject CreateSakashoSubject()
		{
			return new Subject();
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoTwitter.LinkWithTwitter(_isOverwritable, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		/// <summary>
		/// The response body is not read; success carries no data.
		/// </summary>
		protected override Result Parse(IDictionary dict)
		{
			return new Result();
		}
	}
}
