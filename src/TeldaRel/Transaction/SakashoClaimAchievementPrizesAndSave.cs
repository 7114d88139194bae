using System.Collections;
using UniRx;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// Claims achievement prizes and saves the player's changed records in one call, so both happen or neither.
	/// </summary>
	public class SakashoClaimAchievementPrizesAndSave : ObservableSakashoApiBase<SakashoClaimAchievementPrizesAndSave.Result>
	{
		public class Result : SakashoSavePlayerData.Result
		{
		}

		private readonly string[] _keys;
		private readonly IDictionary _playerData;

		public SakashoClaimAchievementPrizesAndSave(string[] keys, IDictionary playerData)
		{
			_keys = keys;
			_playerData = playerData;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoAchievement.ClaimPrizesAndSave(_keys, _playerData, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override Result Parse(IDictionary dict)
		{
			return new Result { PlayerId = uint.Parse(dict["player_id"].ToString()) };
		}
	}
}
