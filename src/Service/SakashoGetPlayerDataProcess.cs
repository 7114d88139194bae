using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Reads other players' data from the server (all of the named player data, or, with null names, the profile).
	/// </summary>
	public class SakashoGetPlayerDataProcess
	{
		public IObservable<SakashoGetPlayerData.GetPlayerResponse> StartProcess(int[] playerIds, string[] playerDataNames)
		{
			var names = playerDataNames ?? new[] { "UserProfileData" + TeldaRel.Transaction.TransactionSetting.PlayerClassPrefix };
			return Observable.Defer(() => new SakashoGetPlayerData(playerIds, names).EnqueueOrStart());
		}
	}
}
