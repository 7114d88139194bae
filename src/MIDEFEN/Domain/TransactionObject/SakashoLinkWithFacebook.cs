/*
 * Links the current player to Facebook with an access token and passes isOverwritable on to
 * SakashoFacebook.LinkWithFacebook. A successful response carries nothing that is used, so Parse
 * returns an empty Result. Errors go through a custom subject that wraps each SakashoError in
 * SakashoLinkWithFacebookException, which exposes an id read from the error detail.
 */
using TeldaRel.Transaction;
using System;
using System.Collections;

namespace MIDEFEN.Domain.TransactionObject
{

	public class SakashoLinkWithFacebook : ObservableSakashoApiBase<SakashoLinkWithFacebook.Result>
	{
		public class Result : SakashoResponseBase
		{
			public Result()
			{
			}
		}
		private string accessToken;
		private bool isOverwritable;

		public SakashoLinkWithFacebook(string accessToken, bool isOverwritable)
		{
			this.accessToken = accessToken;
			this.isOverwritable = isOverwritable;
		}
		public class SakashoLinkWithFacebookException : SakashoException
		{
			public SakashoLinkWithFacebookException(SakashoError error) : base(error)
			{
				FacebookUserID = null;
				// The id is read only when the parsed error detail exists and contains player_id.
				if (parsedErrorDetail != null && parsedErrorDetail.Contains("player_id"))
				{
					// uint.Parse throws on negative or non-numeric text.
					FacebookUserID = uint.Parse(parsedErrorDetail["player_id"].ToString());
				}
			}
			/// <summary>
			/// Holds the player_id value from the error detail, or null when the detail has none.
			/// </summary>
			public uint? FacebookUserID { get; protected set; }
		}
		public class SakashoLinkWithFacebookSubject : SakashoSubject
		{
			public SakashoLinkWithFacebookSubject()
			{
			}
			public override void OnError(SakashoError sakashoError)
			{
				// Replaces the plain error so subscribers receive the typed exception with
				// FacebookUserID.
				subject.OnError(new SakashoLinkWithFacebookException(sakashoError));
			}
		}
		/// <summary>
		/// Supplies the custom subject so errors from this request take the wrapping path above.
		/// </summary>
		protected override ISakashoSubject CreateSakashoSubject()
		{
			return new SakashoLinkWithFacebookSubject();
		}
		protected override Result Parse(IDictionary data)
		{
			return new Result();
		}

		protected override UniRx.ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoFacebook.LinkWithFacebook(
				accessToken,
				isOverwritable,
				sakashoHandler.OnSuccess,
				sakashoHandler.OnError
			).ToCancelable();
		}
	}
}
