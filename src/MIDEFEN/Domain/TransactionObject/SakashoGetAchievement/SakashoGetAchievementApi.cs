/*
 * Requests every achievement's prize from the server and turns the answer into an
 * AchievementPrizeEntryContainer, each entry under achievements becoming an AchievementPrize with
 * its items and received flag.
 */
using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject.SakashoGetAchievement
{
	/// <summary>
	/// Reads the achievements' prizes from the server.
	/// </summary>
	public class SakashoGetAchievementApi : ObservableSakashoApiBase<AchievementPrizeEntryContainer>
	{
		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoAchievement.GetAchievements(sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override AchievementPrizeEntryContainer Parse(IDictionary dict)
		{
			var container = new AchievementPrizeEntryContainer();
			// With no achievements key, or a null one, the container stays empty instead of
			// throwing.
			container.Parse(dict, "achievements");
			return container;
		}
	}
}
