// Stand-in for the Sakasho game server SDK: achievements and their prizes over SakashoServer. A prize is claimed once per
// player; its gems go to the player's balance.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class SakashoAchievement
{
    private static HashSet<string> Claimed()
    {
        HashSet<string> claimed;
        if (!SakashoServer.ClaimedAchievements.TryGetValue(SakashoLoginSetting.PlayerId, out claimed))
        {
            claimed = new HashSet<string>();
            SakashoServer.ClaimedAchievements[SakashoLoginSetting.PlayerId] = claimed;
        }
        return claimed;
    }

    /// <summary>Answers the achievements with their prizes and whether the player received each, under "achievements".</summary>
    public static SakashoAPICallContext GetAchievements(OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => new Dictionary<string, object>
        {
            ["achievements"] = SakashoServer.Achievements.Select(achievement => (object)new Dictionary<string, object>
            {
                ["key"] = achievement["key"],
                ["items"] = achievement["items"],
                ["received"] = Claimed().Contains(achievement["key"].ToString()),
            }).ToList(),
        }, onSuccess, onError);
    }

    /// <summary>
    /// Claims the prizes of the achievements and saves the player data, in one call; an unknown key or a prize
    /// received before is NotRegisteredData and nothing happens.
    /// </summary>
    public static SakashoAPICallContext ClaimPrizesAndSave(string[] keys, IDictionary playerData, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var achievements = keys.Select(key => SakashoServer.Achievements.FirstOrDefault(a => a["key"].ToString() == key)).ToList();
            if (achievements.Any(a => a == null) || keys.Any(key => Claimed().Contains(key)))
            {
                throw new SakashoServerError(SakashoErrorId.NotRegisteredData);
            }
            foreach (var achievement in achievements)
            {
                Claimed().Add(achievement["key"].ToString());
                foreach (Dictionary<string, object> item in (IEnumerable<object>)achievement["items"])
                {
                    var currency = System.Convert.ToInt32(item["item_value"]);
                    long balance;
                    SakashoServer.Balances.TryGetValue(currency, out balance);
                    SakashoServer.Balances[currency] = balance + System.Convert.ToInt64(item["count"]);
                }
            }
            var saved = SakashoPlayerData.Save(playerData);
            saved["claimed"] = keys.Cast<object>().ToList();
            return saved;
        }, onSuccess, onError);
    }
}
