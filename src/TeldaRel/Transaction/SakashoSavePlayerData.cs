using System.Collections;
using UniRx;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// Saves the player's changed records on the server: for each table name, record key to record (null
	/// removes the record).
	/// </summary>
	public class SakashoSavePlayerData : ObservableSakashoApiBase<SakashoSavePlayerData.Result>
	{
		public class Result : SakashoResponseBase
		{
			public uint PlayerId { get; set; }
		}

		private readonly IDictionary _playerData;

		public SakashoSavePlayerData(IDictionary playerData)
		{
			_playerData = playerData;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoPlayerData.SavePlayerData(_playerData, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override Result Parse(IDictionary dict)
		{
			return new Result { PlayerId = uint.Parse(dict["player_id"].ToString()) };
		}
	}
}
