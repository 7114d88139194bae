using UniRx;

namespace MIDEFEN.Domain.TransactionObject.SakashoGetAchievement
{
	/// <summary>
	/// Starts the read of the player's achievement prizes.
	/// </summary>
	public class SakashoGetAchievementProcess
	{
		public IObservable<AchievementPrizeEntryContainer> StartProcess()
		{
			return Observable.Defer(() => new SakashoGetAchievements().EnqueueOrStart());
		}
	}
}
