using MIDEFEN.Domain.TransactionObject.SakashoGetAchievement;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Reads the achievements' prizes (and which the player received) from the server.
	/// </summary>
	public class SakashoGetAchievementProcess
	{
		public IObservable<AchievementPrizeEntryContainer> StartProcess()
		{
			return Observable.Defer(() => new SakashoGetAchievementApi().EnqueueOrStart());
		}
	}
}
