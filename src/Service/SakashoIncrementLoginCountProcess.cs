using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// 今日のログインを数える (login bonus on the server).
	/// </summary>
	public class SakashoIncrementLoginCountProcess
	{
		public IObservable<SakashoIncrementLoginCount.IncrementLoginCountResultEntryContainer> StartProcess(int[] loginBonusIds)
		{
			return Observable.Defer(() => new SakashoIncrementLoginCount(loginBonusIds).EnqueueOrStart());
		}
	}
}
