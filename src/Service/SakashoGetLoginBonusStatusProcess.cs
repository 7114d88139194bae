using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// ログインボーナスの進捗 (login bonus on the server).
	/// </summary>
	public class SakashoGetLoginBonusStatusProcess
	{
		public IObservable<SakashoGetLoginBonusStatus.LoginBonusStatusEntryContainer> StartProcess(int[] loginBonusIds)
		{
			return Observable.Defer(() => new SakashoGetLoginBonusStatus(loginBonusIds).EnqueueOrStart());
		}
	}
}
