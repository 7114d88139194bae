// Stand-in for the Sakasho game server SDK: the player's inventory (present box) over SakashoServer.Inventories.
// Each item: {"id","player_id","type","item_name","item_value","item_count","created_at","closed_at","received_at"}.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class SakashoInventory
{
    private static long Number(Dictionary<string, object> dict, string key)
    {
        object value;
        return dict.TryGetValue(key, out value) && value != null ? System.Convert.ToInt64(value) : 0L;
    }

    private static long UnixNow()
    {
        return (long)(SakashoServer.Now - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
    }

    private static IEnumerable<Dictionary<string, object>> Own()
    {
        return SakashoServer.Inventories.Where(item => Number(item, "player_id") == SakashoLoginSetting.PlayerId);
    }

    /// <summary>Puts an item in a player's inventory (what the server does for a bonus, a purchase or a GM tool).</summary>
    public static void Give(uint playerId, string type, string itemName, long itemValue, long itemCount, long closedAt = 0)
    {
        SakashoServer.Inventories.Add(new Dictionary<string, object>
        {
            ["id"] = SakashoServer.NextInventoryId(), ["player_id"] = (long)playerId, ["type"] = type, ["item_name"] = itemName,
            ["item_value"] = itemValue, ["item_count"] = itemCount, ["created_at"] = UnixNow(), ["closed_at"] = closedAt,
        });
    }

    /// <summary>
    /// Answers one page (from 1) of the player's items of the types, oldest first, under "inventories", with
    /// "next_id" the next page (0 on the last).
    /// </summary>
    public static SakashoAPICallContext GetInventories(int page, int ipp, string[] types, bool onlyUnreceived, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var items = Own().Where(item => types.Contains((string)item["type"]))
                .Where(item => !onlyUnreceived || Number(item, "received_at") == 0)
                .OrderBy(item => Number(item, "id")).ToList();
            var pageItems = items.Skip((page - 1) * ipp).Take(ipp).Select(item =>
            {
                var copy = new Dictionary<string, object>(item);
                copy.Remove("player_id");
                return (object)copy;
            }).ToList();
            return new Dictionary<string, object> { ["inventories"] = pageItems, ["next_id"] = page * ipp < items.Count ? (long)(page + 1) : 0L };
        }, onSuccess, onError);
    }

    private static void Receive(long[] ids)
    {
        var items = Own().Where(item => ids.Contains(Number(item, "id"))).ToList();
        if (items.Count != ids.Length || items.Any(item => Number(item, "received_at") != 0))
        {
            throw new SakashoServerError(SakashoErrorId.NotRegisteredData);
        }
        foreach (var item in items)
        {
            item["received_at"] = UnixNow();
        }
    }

    /// <summary>
    /// Receives items that are virtual currency (item_value the currency ID) into the balances; answers "balances".
    /// An item not the player's, or received before, is NotRegisteredData and nothing is received.
    /// </summary>
    public static SakashoAPICallContext ReceiveVirtualCurrency(long[] ids, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var items = Own().Where(item => ids.Contains(Number(item, "id"))).ToList();
            Receive(ids);
            foreach (var item in items)
            {
                var currency = (int)Number(item, "item_value");
                long balance;
                SakashoServer.Balances.TryGetValue(currency, out balance);
                SakashoServer.Balances[currency] = balance + Number(item, "item_count");
            }
            return new Dictionary<string, object>
            {
                ["balances"] = items.Select(item => (int)Number(item, "item_value")).Distinct().Select(currency => (object)new Dictionary<string, object>
                {
                    ["currency_id"] = (long)currency, ["total"] = SakashoServer.Balances[currency],
                }).ToList(),
            };
        }, onSuccess, onError);
    }

    /// <summary>Receives the items and saves the player data with them, in one call (see SakashoPlayerData.SavePlayerData).</summary>
    public static SakashoAPICallContext ReceiveAndSavePlayerData(long[] ids, IDictionary playerData, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            Receive(ids);
            return SakashoPlayerData.Save(playerData);
        }, onSuccess, onError);
    }
}
