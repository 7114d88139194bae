// Stand-in for the Sakasho game server SDK: products, virtual currency balances and purchases over SakashoServer.
// A purchase pays with the currency the player holds on the server (no money changes hands, so it is not a store
// purchase): it goes through when the balance covers the price and is refused when it does not.
using System.Collections.Generic;
using System.Linq;

public static class SakashoPayment
{
    internal static long Number(Dictionary<string, object> dict, string key, long defaultValue = 0)
    {
        object value;
        return dict.TryGetValue(key, out value) && value != null ? System.Convert.ToInt64(value) : defaultValue;
    }

    internal static List<object> BalancesOf(IEnumerable<int> currencyIds)
    {
        return currencyIds.Select(id =>
        {
            long total;
            SakashoServer.Balances.TryGetValue(id, out total);
            return (object)new Dictionary<string, object>
            {
                ["currency_id"] = (long)id,
                ["currency_name"] = "currency" + id,
                ["total"] = total,
                ["free"] = total,
                ["paid"] = 0L,
            };
        }).ToList();
    }

    /// <summary>
    /// Answers one page (from 1) of the products sold for the currency under "products"; label -1 and
    /// productType -1 take every label and type.
    /// </summary>
    public static SakashoAPICallContext GetProducts(int currencyId, int label, int productType, int page, int ipp, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var products = SakashoServer.Products
                .Where(p => Number(p, "currency_id") == currencyId)
                .Where(p => label < 0 || Number(p, "label") == label)
                .Where(p => productType < 0 || Number(p, "product_type") == productType)
                .ToList();
            return new Dictionary<string, object>
            {
                ["products"] = products.Skip((page - 1) * ipp).Take(ipp).Cast<object>().ToList(),
                ["page"] = (long)page,
                ["ipp"] = (long)ipp,
                ["total"] = (long)products.Count,
                ["has_next"] = page * ipp < products.Count,
            };
        }, onSuccess, onError);
    }

    /// <summary>Answers the player's balances of the currencies under "balances".</summary>
    public static SakashoAPICallContext GetCurrencyRemaining(int[] currencyIds, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => new Dictionary<string, object> { ["balances"] = BalancesOf(currencyIds) }, onSuccess, onError);
    }

    /// <summary>
    /// Buys quantity of a product with its currency: the price is taken from the balance and the product's lot
    /// is drawn into inventories. Answers {"balances","inventories"}. An unknown product is PRODUCT_NOT_FOUND; a
    /// balance short of the price NOT_ENOUGH_CURRENCY.
    /// </summary>
    public static SakashoAPICallContext Purchase(int productId, int quantity, int currencyId, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var product = SakashoServer.Products.FirstOrDefault(p => Number(p, "id") == productId && Number(p, "currency_id") == currencyId);
            if (product == null)
            {
                throw new SakashoServerError(SakashoErrorId.PRODUCT_NOT_FOUND);
            }
            long price = Number(product, "price") * quantity;
            long balance;
            SakashoServer.Balances.TryGetValue(currencyId, out balance);
            if (balance < price)
            {
                throw new SakashoServerError(SakashoErrorId.NOT_ENOUGH_CURRENCY);
            }
            SakashoServer.Balances[currencyId] = balance - price;
            product["bought_quantity"] = Number(product, "bought_quantity") + quantity;

            var inventories = new List<object>();
            List<Dictionary<string, object>> lot;
            if (SakashoServer.Lots.TryGetValue(productId, out lot) && lot.Count > 0)
            {
                var total = lot.Sum(item => Number(item, "weight", 1));
                for (int i = 0; i < quantity; i++)
                {
                    long point = SakashoServer.Next((int)total);
                    var drawn = lot.Last();
                    foreach (var item in lot)
                    {
                        if (point < Number(item, "weight", 1))
                        {
                            drawn = item;
                            break;
                        }
                        point -= Number(item, "weight", 1);
                    }
                    var bought = new Dictionary<string, object>
                    {
                        ["id"] = (long)SakashoServer.NextInventoryId(),
                        ["item_type"] = Number(drawn, "item_type"),
                        ["item_value"] = Number(drawn, "item_value"),
                        ["item_count"] = Number(drawn, "item_count", 1),
                    };
                    inventories.Add(bought);
                    // What was bought lands in the player's inventory, where the game receives it.
                    var kept = new Dictionary<string, object>(bought);
                    kept["player_id"] = (long)SakashoLoginSetting.PlayerId;
                    kept["type"] = "purchased_vc";
                    kept["created_at"] = (long)(SakashoServer.Now - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
                    SakashoServer.Inventories.Add(kept);
                }
            }
            return new Dictionary<string, object>
            {
                ["balances"] = BalancesOf(new[] { currencyId }),
                ["inventories"] = inventories,
            };
        }, onSuccess, onError);
    }
}
