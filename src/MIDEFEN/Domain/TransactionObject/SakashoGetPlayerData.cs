/*
 * Fetches named player data for a set of player ids and reshapes the nested response into
 * PlayerDataDict, keyed by player id, then by data name, with a list of entry dictionaries under
 * each name. The constructor stores the ids and names, SendSakashoRequest passes them to
 * SakashoPlayerData.GetPlayerData, and Parse walks each player's player_data.
 */
using TeldaRel.Transaction;
using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	public class SakashoGetPlayerData : ObservableSakashoApiBase<SakashoGetPlayerData.GetPlayerResponse>
	{
		public class GetPlayerResponse : SakashoResponseBase
		{
			/// <summary>
			/// Starts empty and is filled only by Parse.
			/// </summary>
			public Dictionary<int, Dictionary<string, List<Dictionary<string, object>>>> PlayerDataDict { get; private set; }

			public GetPlayerResponse()
			{
				this.PlayerDataDict = new Dictionary<int, Dictionary<string, List<Dictionary<string, object>>>>();
			}
		}

		private int[] playerIds;
		private string[] playerDataNames;

		public SakashoGetPlayerData(int[] playerIds, string[] playerDataNames)
		{
			this.playerIds = playerIds;
			this.playerDataNames = playerDataNames;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoPlayerData.GetPlayerData(playerIds, playerDataNames, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override GetPlayerResponse Parse(IDictionary dict)
		{
			var response = new GetPlayerResponse();
			var players = (IList)dict["players"];
			foreach (IDictionary player in players)
			{
				var playerID = int.Parse(player["player_id"].ToString());
				// Add throws ArgumentException if the same player_id appears twice in players.
				response.PlayerDataDict.Add(playerID, new Dictionary<string, List<Dictionary<string, object>>>());
				var playerDataDict = (IDictionary)player["player_data"];
				foreach (var key in playerDataDict.Keys)
				{
					// The empty list added here is replaced by dataList once the inner loop has
					// filled it.
					response.PlayerDataDict[playerID].Add(key.ToString(), new List<Dictionary<string, object>>());
					var dataDict = (IDictionary)playerDataDict[key];
					var dataList = new List<Dictionary<string, object>>();
					foreach (DictionaryEntry dataEntry in dataDict)
					{
						// Entries whose value is a string are dropped, so only nested dictionaries
						// become list items.
						if (dataEntry.Value.GetType() == typeof(string))
						{
							continue;
						}
						// The cast needs the value to be exactly Dictionary<string, object>; any
						// other non-string value throws InvalidCastException.
						var subDataDict = (Dictionary<string, object>)dataEntry.Value;

						// Each kept entry becomes a new dictionary appended to the list, and the
						// next loop copies into it through the last index. For example, {"deck":
						// {"a": {"x": 1}, "n": "s"}} yields a deck list holding one dictionary
						// {"x": 1}.
						dataList.Add(new Dictionary<string, object>());
						foreach (var subDataKey in subDataDict.Keys)
						{
							dataList[dataList.Count - 1].Add(subDataKey.ToString(), subDataDict[subDataKey]);
						}
					}
					response.PlayerDataDict[playerID][key.ToString()] = dataList;
				}
			}
			return response;
		}
	}
}
