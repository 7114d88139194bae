// Stand-in for the Sakasho game server SDK: lots (gacha draws over the items a test put in SakashoServer.Lots/ItemSetRecords).
using System.Collections.Generic;
using System.Linq;

public static class SakashoLot
{
    private static long WeightOf(Dictionary<string, object> item)
    {
        object weight;
        return item.TryGetValue("weight", out weight) ? System.Convert.ToInt64(weight) : 1L;
    }

    /// <summary>
    /// Draws quantity items of the product's lot by weight; answers {"items":[{"item_type","item_value","item_count"}]}.
    /// An unknown product is LOT_NOT_FOUND.
    /// </summary>
    public static SakashoAPICallContext DrawNormalLotItems(int productId, int quantity, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            List<Dictionary<string, object>> lot;
            if (!SakashoServer.Lots.TryGetValue(productId, out lot) || lot.Count == 0)
            {
                throw new SakashoServerError(SakashoErrorId.LOT_NOT_FOUND);
            }
            var total = lot.Sum(item => WeightOf(item));
            var items = new List<object>();
            for (int i = 0; i < quantity; i++)
            {
                long point = SakashoServer.Next((int)total);
                var drawn = lot.Last();
                foreach (var item in lot)
                {
                    if (point < WeightOf(item))
                    {
                        drawn = item;
                        break;
                    }
                    point -= WeightOf(item);
                }
                items.Add(new Dictionary<string, object>
                {
                    ["item_type"] = drawn.ContainsKey("item_type") ? drawn["item_type"] : 0L,
                    ["item_value"] = drawn["item_value"],
                    ["item_count"] = drawn.ContainsKey("item_count") ? drawn["item_count"] : 1L,
                });
            }
            return new Dictionary<string, object> { ["items"] = items };
        }, onSuccess, onError);
    }

    /// <summary>
    /// Answers the item set of a draw with each item's chance in percent (its weight over the set's total):
    /// {"itemsets":[{"value","probability","group_key"}]}. An unknown key is LOT_NOT_FOUND.
    /// </summary>
    public static SakashoAPICallContext GetItemSetRecord(string uniqueKey, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            List<Dictionary<string, object>> set;
            if (!SakashoServer.ItemSetRecords.TryGetValue(uniqueKey, out set))
            {
                throw new SakashoServerError(SakashoErrorId.LOT_NOT_FOUND);
            }
            double total = set.Sum(item => WeightOf(item));
            return new Dictionary<string, object>
            {
                ["itemsets"] = set.Select(item => (object)new Dictionary<string, object>
                {
                    ["value"] = item["value"],
                    ["probability"] = total > 0 ? WeightOf(item) * 100.0 / total : 0.0,
                    ["group_key"] = item.ContainsKey("group_key") ? item["group_key"] : string.Empty,
                }).ToList(),
            };
        }, onSuccess, onError);
    }
}
