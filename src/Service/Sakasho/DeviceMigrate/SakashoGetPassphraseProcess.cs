using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service.Sakasho.DeviceMigrate
{
	/// <summary>
	/// 引き継ぎコード発行: the passphrase for moving the player's data to another device.
	/// </summary>
	public class SakashoGetPassphraseProcess
	{
		public IObservable<SakashoGetPassphrase.Result> StartProcess()
		{
			return Observable.Defer(() => new SakashoGetPassphrase().EnqueueOrStart());
		}
	}
}
