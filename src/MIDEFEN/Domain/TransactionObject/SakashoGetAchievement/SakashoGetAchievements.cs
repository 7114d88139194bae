using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject.SakashoGetAchievement
{
	/// <summary>
	/// Reads every achievement prize of the player with whether it was received.
	/// </summary>
	public class SakashoGetAchievements : ObservableSakashoApiBase<AchievementPrizeEntryContainer>
	{
		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoAchievement.GetAchievements(sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override AchievementPrizeEntryContainer Parse(IDictionary dict)
		{
			var container = new AchievementPrizeEntryContainer();
			container.Parse(dict, "achievements");
			return container;
		}
	}
}
