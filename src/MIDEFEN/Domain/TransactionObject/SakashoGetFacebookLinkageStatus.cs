/*
 * Requests the player's Facebook linkage state through SakashoFacebook and turns the response
 * dictionary into a LinkageStatus that holds the linked flag and the Facebook uid.
 */
using TeldaRel.Transaction;
using System;
using System.Collections;

namespace MIDEFEN.Domain.TransactionObject
{
	public class SakashoGetFacebookLinkageStatus : ObservableSakashoApiBase<SakashoGetFacebookLinkageStatus.LinkageStatus>
	{
		public class LinkageStatus : SakashoResponseBase
		{
			public bool linkage;
			public long uid;

			public LinkageStatus(bool linkage, long uid)
			{
				this.linkage = linkage;
				this.uid = uid;
			}
		}

		public SakashoGetFacebookLinkageStatus()
		{
		}

		protected override LinkageStatus Parse(IDictionary data)
		{
			// facebook_linkage must be present, and its text must parse as a boolean ("True" or
			// "true"); otherwise bool.Parse throws.
			var linkage = bool.Parse(data["facebook_linkage"].ToString());

			var result = MiniJSON.Json.Serialize(data);
			// Logs the whole response, serialized back to JSON.
			UnityEngine.Debug.Log("result:" + result);

			// uid stays 0 when the response has no facebook_uid.
			var uid = 0L;
			if (data.Contains("facebook_uid"))
			{
				uid = long.Parse(data["facebook_uid"].ToString());
			}

			return new LinkageStatus(linkage, uid);
		}

		protected override UniRx.ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoFacebook.GetFacebookLinkageStatus(
				sakashoHandler.OnSuccess,
				sakashoHandler.OnError
			).ToCancelable();
		}
	}
}
