// Stand-in for the Sakasho game server SDK: purchases in the platform store (real money) with the payment limit of the player's age zone, and the recovery of purchases whose answer never arrived.
// A purchase answers unpaid (APP_CANCEL) unless SakashoServer.PurchasesPaid was set by the caller.
using System.Collections.Generic;
using System.Linq;

public static class SakashoInAppPurchase
{
    /// <summary>
    /// Age zones: {"name", "lower_limit", "upper_limit" (ages, upper one included; absent: open), "payment_limit" (yen a
    /// month; absent: none)}.
    /// </summary>
    public static readonly List<Dictionary<string, object>> AgeZones = new List<Dictionary<string, object>>();

    private static readonly Dictionary<uint, System.DateTime> birthdays = new Dictionary<uint, System.DateTime>();
    private static readonly Dictionary<string, long> spentByPlayerMonth = new Dictionary<string, long>();
    private static readonly Dictionary<uint, List<Dictionary<string, object>>> aborted = new Dictionary<uint, List<Dictionary<string, object>>>();

    /// <summary>Forgets birthdays, spending and aborted purchases (the zones too).</summary>
    public static void Reset()
    {
        AgeZones.Clear();
        birthdays.Clear();
        spentByPlayerMonth.Clear();
        aborted.Clear();
    }

    private static uint Player()
    {
        if (SakashoServer.PlayerId == 0)
        {
            SakashoServer.Login();
        }
        return SakashoServer.PlayerId;
    }

    private static List<Dictionary<string, object>> AbortedOf(uint playerId)
    {
        List<Dictionary<string, object>> list;
        if (!aborted.TryGetValue(playerId, out list))
        {
            list = new List<Dictionary<string, object>>();
            aborted[playerId] = list;
        }
        return list;
    }

    /// <summary>The zone of the player's age now; null without a birthday or a zone for that age.</summary>
    private static Dictionary<string, object> ZoneOf(uint playerId)
    {
        System.DateTime birthday;
        if (!birthdays.TryGetValue(playerId, out birthday))
        {
            return null;
        }
        var now = SakashoServer.Now;
        int age = now.Year - birthday.Year - (now.Month < birthday.Month ? 1 : 0);
        return AgeZones.FirstOrDefault(zone =>
            (!zone.ContainsKey("lower_limit") || age >= SakashoPayment.Number(zone, "lower_limit")) &&
            (!zone.ContainsKey("upper_limit") || age <= SakashoPayment.Number(zone, "upper_limit")));
    }

    /// <summary>Stores the player's birthday (year, month).</summary>
    public static SakashoAPICallContext SetBirthday(int year, int month, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            if (month < 1 || month > 12 || year < 1900 || year > SakashoServer.Now.Year)
            {
                throw new SakashoServerError(SakashoErrorId.COMMON_ERROR_BAD_REQUEST);
            }
            birthdays[Player()] = new System.DateTime(year, month, 1);
            return new Dictionary<string, object>();
        }, onSuccess, onError);
    }

    /// <summary>Answers {"has_birthday"} and, with a zone, its "name", "lower_limit" and "upper_limit".</summary>
    public static SakashoAPICallContext GetAgeZone(OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            uint playerId = Player();
            var answer = new Dictionary<string, object> { ["has_birthday"] = birthdays.ContainsKey(playerId) };
            var zone = ZoneOf(playerId);
            if (zone != null)
            {
                foreach (var key in new[] { "name", "lower_limit", "upper_limit" })
                {
                    if (zone.ContainsKey(key))
                    {
                        answer[key] = zone[key];
                    }
                }
            }
            return answer;
        }, onSuccess, onError);
    }

    /// <summary>
    /// Buys quantity of a store product: the store charges its "price" (yen) and the server credits its "amount" of
    /// its currency for each. Answers {"balances"}. Unpaid (the default) is APP_CANCEL; an unknown product
    /// PRODUCT_NOT_FOUND; a purchase while an earlier one waits for recovery APP_DUPLICATE_TRANSACTION; going over the
    /// month's payment limit of the player's age zone APP_PAYMENT_LIMIT (detail: "max_age", "payment_limit"). A
    /// purchase whose call is cancelled before its answer arrives waits for recovery.
    /// </summary>
    public static SakashoAPICallContext Purchase(int productId, int quantity, OnSuccess onSuccess, OnError onError)
    {
        uint playerId = 0;
        Dictionary<string, object> answer = null;
        return SakashoServer.Answer(() =>
        {
            playerId = Player();
            if (AbortedOf(playerId).Count > 0)
            {
                throw new SakashoServerError(SakashoErrorId.APP_DUPLICATE_TRANSACTION);
            }
            if (!SakashoServer.PurchasesPaid)
            {
                throw new SakashoServerError(SakashoErrorId.APP_CANCEL);
            }
            var product = SakashoServer.Products.FirstOrDefault(p => SakashoPayment.Number(p, "id") == productId);
            if (product == null)
            {
                throw new SakashoServerError(SakashoErrorId.PRODUCT_NOT_FOUND);
            }
            long price = SakashoPayment.Number(product, "price") * quantity;
            string month = playerId + "|" + SakashoServer.Now.ToString("yyyy-MM");
            long spent;
            spentByPlayerMonth.TryGetValue(month, out spent);
            var zone = ZoneOf(playerId);
            if (zone != null && zone.ContainsKey("payment_limit") && spent + price > SakashoPayment.Number(zone, "payment_limit"))
            {
                throw new SakashoServerError(SakashoErrorId.APP_PAYMENT_LIMIT, MiniJSON.Json.Serialize(new Dictionary<string, object>
                {
                    ["max_age"] = SakashoPayment.Number(zone, "upper_limit"),
                    ["payment_limit"] = SakashoPayment.Number(zone, "payment_limit"),
                }));
            }
            spentByPlayerMonth[month] = spent + price;
            int currencyId = (int)SakashoPayment.Number(product, "currency_id");
            long balance;
            SakashoServer.Balances.TryGetValue(currencyId, out balance);
            SakashoServer.Balances[currencyId] = balance + SakashoPayment.Number(product, "amount") * quantity;
            product["bought_quantity"] = SakashoPayment.Number(product, "bought_quantity") + quantity;
            answer = new Dictionary<string, object> { ["balances"] = SakashoPayment.BalancesOf(new[] { currencyId }) };
            return answer;
        }, onSuccess, onError, () =>
        {
            if (answer != null)
            {
                AbortedOf(playerId).Add(answer);
            }
        });
    }

    /// <summary>Answers {"aborted_transaction_exists"}: whether a purchase of the player waits for recovery.</summary>
    public static SakashoAPICallContext GetPurchasingStatus(OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => new Dictionary<string, object>
        {
            ["aborted_transaction_exists"] = AbortedOf(Player()).Count > 0,
        }, onSuccess, onError);
    }

    /// <summary>
    /// Finishes the purchases that wait for recovery: answers {"success": [{"response": the purchase's answer}],
    /// "failure": []} and forgets them.
    /// </summary>
    public static SakashoAPICallContext Recover(OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var waiting = AbortedOf(Player());
            var success = waiting.Select(response => (object)new Dictionary<string, object> { ["response"] = response }).ToList();
            waiting.Clear();
            return new Dictionary<string, object> { ["success"] = success, ["failure"] = new List<object>() };
        }, onSuccess, onError);
    }
}
