using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// Claims the prizes of achievement keys and saves the player's changed records (table name to record key
	/// to record, null removes) in one request, so a reward and the data that earned it land together.
	/// </summary>
	public class SakashoClaimAchievementPrizesAndSave : ObservableSakashoApiBase<SakashoClaimAchievementPrizesAndSave.Result>
	{
		public class Result : SakashoResponseBase
		{
			public Result()
			{
				ClaimedKeys = new List<string>();
			}

			public uint PlayerId { get; set; }

			public List<string> ClaimedKeys { get; private set; }
		}

		private readonly string[] _achievementKeys;
		private readonly IDictionary _playerData;

		public SakashoClaimAchievementPrizesAndSave(string[] achievementKeys, IDictionary playerData)
		{
			_achievementKeys = achievementKeys;
			_playerData = playerData;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoAchievement.ClaimAchievementPrizesAndSave(_achievementKeys, _playerData, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override Result Parse(IDictionary dict)
		{
			var result = new Result { PlayerId = uint.Parse(dict["player_id"].ToString()) };
			foreach (var key in (IList)dict["claimed"])
			{
				result.ClaimedKeys.Add(key.ToString());
			}
			return result;
		}
	}
}
