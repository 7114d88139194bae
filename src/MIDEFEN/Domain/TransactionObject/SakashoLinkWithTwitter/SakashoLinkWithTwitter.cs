/*
 * The link request goes out through SakashoTwitter.LinkWithTwitter, and its outcome comes back
 * through the subject that CreateSakashoSubject supplies; a success gives an empty Result, since
 * no field of the answer is read.
 */
using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.SakashoLinkWithTwitter
{
	/// <summary>
	/// Links the player's account to the signed-in Twitter account; isOverwritable is passed to the server
	/// unchanged. Failures arrive as SakashoLinkWithTwitterException.
	/// </summary>
	public class SakashoLinkWithTwitter : ObservableSakashoApiBase<SakashoLinkWithTwitter.Result>
	{
		public class Result : SakashoResponseBase
		{
		}

		private class LinkWithTwitterSubject : SakashoSubject
		{
			public override void OnError(SakashoError sakashoError)
			{
				// Wrapping the error lets a caller read ExistsPlayerId, the player who already
				// holds the Twitter account, from the error detail.
				subject.OnError(new SakashoLinkWithTwitterException(sakashoError));
			}
		}

		private readonly bool _isOverwritable;

		public SakashoLinkWithTwitter(bool isOverwritable)
		{
			_isOverwritable = isOverwritable;
		}

		protected override ISakashoSubject CreateSakashoSubject()
		{
			return new LinkWithTwitterSubject();
		}

		protected override Result Parse(IDictionary data)
		{
			return new Result();
		}

		protected override UniRx.ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoTwitter.LinkWithTwitter(_isOverwritable, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}
	}
}
