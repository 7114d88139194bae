// Stand-in for the Sakasho game server SDK: login bonuses over SakashoServer. A bonus counts one login a day (JST, by
// the server clock); each step of a bonus names the login count it needs and the items it gives, which go to the
// player's inventory.
using System.Collections.Generic;
using System.Linq;

public static class SakashoLoginBonus
{
    private static long Number(Dictionary<string, object> dict, string key)
    {
        object value;
        return dict.TryGetValue(key, out value) && value != null ? System.Convert.ToInt64(value) : 0L;
    }

    private static System.DateTime TodayJst()
    {
        return SakashoServer.Now.AddHours(9).Date;
    }

    private static Dictionary<string, object> Find(int id)
    {
        return SakashoServer.LoginBonuses.FirstOrDefault(bonus => Number(bonus, "id") == id);
    }

    private static List<Dictionary<string, object>> Steps(Dictionary<string, object> bonus)
    {
        object steps;
        return bonus.TryGetValue("bonuses", out steps) ? ((IEnumerable<object>)steps).Cast<Dictionary<string, object>>().ToList() : new List<Dictionary<string, object>>();
    }

    private static int MaxCount(Dictionary<string, object> bonus)
    {
        var steps = Steps(bonus);
        return steps.Count == 0 ? 0 : (int)steps.Max(step => Number(step, "required_count"));
    }

    private static SakashoServer.LoginBonusState State(int id)
    {
        var key = new KeyValuePair<uint, int>(SakashoLoginSetting.PlayerId, id);
        SakashoServer.LoginBonusState state;
        if (!SakashoServer.LoginBonusStates.TryGetValue(key, out state))
        {
            state = new SakashoServer.LoginBonusState();
            SakashoServer.LoginBonusStates[key] = state;
        }
        return state;
    }

    private static bool CanReceiveNext(Dictionary<string, object> bonus)
    {
        var state = State((int)Number(bonus, "id"));
        return state.LastDay != TodayJst() && state.Count < MaxCount(bonus);
    }

    /// <summary>Answers one page (from 1) of the login bonuses under "login_bonuses".</summary>
    public static SakashoAPICallContext GetLoginBonuses(int page, int ipp, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => new Dictionary<string, object>
        {
            ["login_bonuses"] = SakashoServer.LoginBonuses.Skip((page - 1) * ipp).Take(ipp)
                .Select(bonus => (object)new Dictionary<string, object> { ["id"] = Number(bonus, "id"), ["name"] = bonus["name"] }).ToList(),
        }, onSuccess, onError);
    }

    /// <summary>Answers the player's count of each bonus and whether a login today counts under "statuses".</summary>
    public static SakashoAPICallContext GetLoginBonusStatuses(int[] ids, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => new Dictionary<string, object>
        {
            ["statuses"] = ids.Select(id => Find(id)).Where(bonus => bonus != null).Select(bonus => (object)new Dictionary<string, object>
            {
                ["id"] = Number(bonus, "id"),
                ["count"] = (long)State((int)Number(bonus, "id")).Count,
                ["can_receive_next"] = CanReceiveNext(bonus),
                ["name_for_apis"] = bonus.ContainsKey("name_for_apis") ? bonus["name_for_apis"] : string.Empty,
            }).ToList(),
        }, onSuccess, onError);
    }

    /// <summary>
    /// Counts today's login for the bonuses that can take one, giving the items of the step reached; when none can,
    /// the answer is IncrementLoginCountCountInvalidError. Answers {"results":[{"id","count","items"}]}.
    /// </summary>
    public static SakashoAPICallContext IncrementLoginCount(int[] ids, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var receivable = ids.Select(id => Find(id)).Where(bonus => bonus != null && CanReceiveNext(bonus)).ToList();
            if (receivable.Count == 0)
            {
                throw new SakashoServerError(SakashoErrorId.IncrementLoginCountCountInvalidError);
            }
            var results = new List<object>();
            foreach (var bonus in receivable)
            {
                var state = State((int)Number(bonus, "id"));
                state.Count++;
                state.LastDay = TodayJst();
                var items = Steps(bonus).Where(step => Number(step, "required_count") == state.Count)
                    .SelectMany(step => ((IEnumerable<object>)step["items"]).Cast<Dictionary<string, object>>()).ToList();
                foreach (var item in items)
                {
                    SakashoInventory.Give(SakashoLoginSetting.PlayerId, "login_bonus", item["name"].ToString(), Number(item, "value"), Number(item, "count"));
                }
                results.Add(new Dictionary<string, object> { ["id"] = Number(bonus, "id"), ["count"] = (long)state.Count, ["items"] = items.Cast<object>().ToList() });
            }
            return new Dictionary<string, object> { ["results"] = results };
        }, onSuccess, onError);
    }

    /// <summary>Answers a bonus's name, its last step's count and its steps {"required_count","items"}.</summary>
    public static SakashoAPICallContext GetLoginBonusRecord(int id, bool withItems, int page, int ipp, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var bonus = Find(id);
            if (bonus == null)
            {
                throw new SakashoServerError(SakashoErrorId.NotRegisteredData);
            }
            return new Dictionary<string, object>
            {
                ["name"] = bonus["name"],
                ["max_count"] = (long)MaxCount(bonus),
                ["bonuses"] = Steps(bonus).OrderBy(step => Number(step, "required_count")).Skip((page - 1) * ipp).Take(ipp)
                    .Select(step => (object)new Dictionary<string, object>
                    {
                        ["required_count"] = Number(step, "required_count"),
                        ["items"] = withItems ? step["items"] : new List<object>(),
                    }).ToList(),
            };
        }, onSuccess, onError);
    }
}
