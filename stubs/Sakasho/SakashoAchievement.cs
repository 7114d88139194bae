// Stand-in for the Sakasho game server SDK: achievements (prizes a player claims once, by key) over SakashoServer.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class SakashoAchievement
{
    /// <summary>
    /// The achievements the server holds: each {"key", "items":[{"item_type","item_value","count"}]}; a test fills it.
    /// </summary>
    public static readonly List<Dictionary<string, object>> Prizes = new List<Dictionary<string, object>>();

    private static readonly Dictionary<uint, HashSet<string>> received = new Dictionary<uint, HashSet<string>>();

    /// <summary>Forgets the achievements and who claimed them.</summary>
    public static void Reset()
    {
        Prizes.Clear();
        received.Clear();
    }

    private static HashSet<string> ReceivedOf(uint playerId)
    {
        HashSet<string> keys;
        if (!received.TryGetValue(playerId, out keys))
        {
            keys = new HashSet<string>();
            received[playerId] = keys;
        }
        return keys;
    }

    /// <summary>
    /// Answers {"achievements":[{"key","received","items"}]} for the logged-in player.
    /// </summary>
    public static SakashoAPICallContext GetAchievements(OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            SakashoServer.OwnData();
            var keys = ReceivedOf(SakashoServer.PlayerId);
            var list = Prizes.Select(prize => (object)new Dictionary<string, object>
            {
                ["key"] = prize["key"].ToString(),
                ["received"] = keys.Contains(prize["key"].ToString()),
                ["items"] = prize.ContainsKey("items") ? prize["items"] : new List<object>(),
            }).ToList();
            return new Dictionary<string, object> { ["achievements"] = list };
        }, onSuccess, onError);
    }

    /// <summary>
    /// Claims the prizes of the keys and saves the player data (as SakashoPlayerData.SavePlayerData) in one call:
    /// an unknown key or a key claimed before is COMMON_ERROR_BAD_REQUEST, and then
    /// nothing is claimed or saved. Answers {"player_id", "claimed":[keys]}.
    /// </summary>
    public static SakashoAPICallContext ClaimAchievementPrizesAndSave(string[] keys, IDictionary playerData, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var own = SakashoServer.OwnData();
            var claimed = ReceivedOf(SakashoServer.PlayerId);
            foreach (var key in keys)
            {
                if (!Prizes.Any(prize => prize["key"].ToString() == key))
                {
                    throw new SakashoServerError(SakashoErrorId.COMMON_ERROR_BAD_REQUEST, "unknown achievement " + key);
                }
                if (claimed.Contains(key))
                {
                    throw new SakashoServerError(SakashoErrorId.COMMON_ERROR_BAD_REQUEST, "achievement already received " + key);
                }
            }
            foreach (var key in keys)
            {
                claimed.Add(key);
            }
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
                        records[record.Key.ToString()] = MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(record.Value));
                    }
                }
            }
            return new Dictionary<string, object> { ["player_id"] = (long)SakashoServer.PlayerId, ["claimed"] = keys.Cast<object>().ToList() };
        }, onSuccess, onError);
    }
}
