/*
 * Asks the store backend for the player's age zone and builds a PlayerAgeZone from the answer: a
 * default zone when has_birthday is false, otherwise one with optional upper and lower limits and
 * a name.
 */
using System.Collections;
using Mana.Model.Purchase;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads the player's age zone (the store's payment limits go by it); no birthday stored gives a zone without one.
	/// </summary>
	public class SakashoGetAgeZone : ObservableSakashoApiBase<SakashoGetAgeZone.Result>
	{
		public class Result : SakashoResponseBase
		{
			public Result(PlayerAgeZone ageZone)
			{
				AgeZone = ageZone;
			}

			public PlayerAgeZone AgeZone { get; private set; }
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoInAppPurchase.GetAgeZone(sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		/// <summary>
		/// Null when the key is absent or null, so a zone can lack either bound; a present value
		/// must parse as an int or this throws.
		/// </summary>
		private static int? Limit(IDictionary dict, string key)
		{
			return dict.Contains(key) && dict[key] != null ? (int?)int.Parse(dict[key].ToString()) : null;
		}

		protected override Result Parse(IDictionary dict)
		{
			// has_birthday is required and read through bool.Parse, so "True" or "false" in any
			// case works; a missing key throws.
			if (!bool.Parse(dict["has_birthday"].ToString()))
			{
				return new Result(new PlayerAgeZone());
			}
			// A missing or null name becomes the empty string.
			string name = dict.Contains("name") && dict["name"] != null ? dict["name"].ToString() : string.Empty;
			return new Result(new PlayerAgeZone(Limit(dict, "upper_limit"), Limit(dict, "lower_limit"), name));
		}
	}
}
