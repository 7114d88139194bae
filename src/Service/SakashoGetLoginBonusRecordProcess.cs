using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// ログインボーナスの内容 (login bonus on the server).
	/// </summary>
	public class SakashoGetLoginBonusRecordProcess
	{
		/// <summary>Items a page holds at most.</summary>
		public const int MaxItemCount = 30;

		public IObservable<SakashoGetLoginBonusRecord.LoginBonusRecord> StartProcess(int loginBonusId, bool withItems, int page, int ipp)
		{
			return Observable.Defer(() => new SakashoGetLoginBonusRecord(loginBonusId, withItems, page, ipp).EnqueueOrStart());
		}
	}
}
