// Stand-in for the Sakasho game server SDK: player data (named records saved on the server) over SakashoServer.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class SakashoPlayerData
{
    /// <summary>
    /// Answers {"players":[{"player_id":id,"player_data":{name:{key:record}}}]} for the ids that exist; a name
    /// never saved answers an empty map.
    /// </summary>
    public static SakashoAPICallContext GetPlayerData(int[] playerIds, string[] playerDataNames, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var players = new List<object>();
            foreach (var id in playerIds)
            {
                var data = SakashoServer.DataOf((uint)id);
                if (data == null)
                {
                    continue;
                }
                var playerDataDict = new Dictionary<string, object>();
                foreach (var name in playerDataNames)
                {
                    Dictionary<string, object> records;
                    playerDataDict[name] = data.TryGetValue(name, out records) ? records : new Dictionary<string, object>();
                }
                players.Add(new Dictionary<string, object> { ["player_id"] = id, ["player_data"] = playerDataDict });
            }
            return new Dictionary<string, object> { ["players"] = players };
        }, onSuccess, onError);
    }

    /// <summary>
    /// Saves the records of the logged-in player: for each data name, a map of record key to record (a null
    /// record deletes the key). Answers {"saved":[names]}.
    /// </summary>
    public static SakashoAPICallContext SavePlayerData(IDictionary playerData, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => Save(playerData), onSuccess, onError);
    }

    internal static Dictionary<string, object> Save(IDictionary playerData)
    {
        var own = SakashoServer.OwnData();
        var saved = new List<object>();
        foreach (DictionaryEntry table in playerData)
        {
            var name = table.Key.ToString();
            Dictionary<string, object> records;
            if (!own.TryGetValue(name, out records))
            {
                records = new Dictionary<string, object>();
                own[name] = records;
            }
            foreach (DictionaryEntry record in (IDictionary)table.Value)
            {
                if (record.Value == null)
                {
                    records.Remove(record.Key.ToString());
                }
                else
                {
                    // Stored as JSON text read back, so later answers do not share the caller's objects.
                    records[record.Key.ToString()] = MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(record.Value));
                }
            }
            saved.Add(name);
        }
        return new Dictionary<string, object> { ["saved"] = saved, ["player_id"] = (long)SakashoServer.PlayerId };
    }
}
