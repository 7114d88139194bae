using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// ログインボーナス一覧 (login bonus on the server).
	/// </summary>
	public class SakashoGetLoginBonusProcess
	{
		/// <summary>Items a page holds at most.</summary>
		public const int MaxItemCount = 30;

		public IObservable<SakashoGetLoginBonus.LoginBonusPage> StartProcess(int page, int ipp)
		{
			return Observable.Defer(() => new SakashoGetLoginBonus(page, ipp).EnqueueOrStart());
		}
	}
}
