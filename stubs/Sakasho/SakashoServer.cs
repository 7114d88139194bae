// Stand-in for the Sakasho game server: an in-memory store that the SDK calls fill and read (no canned answers).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class SakashoServer
{
    /// <summary>One score a player holds in a ranking.</summary>
    public class RankingRecord
    {
        public uint PlayerId;
        public double Score;
        public string Extra;
    }

    /// <summary>One ranking: its key ("name_for_api") and records.</summary>
    public class Ranking
    {
        public int Id;
        public string Key;
        public bool Closed;
        public readonly List<RankingRecord> Records = new List<RankingRecord>();
        public readonly HashSet<uint> Claimed = new HashSet<uint>();
    }

    private static readonly Dictionary<uint, Dictionary<string, Dictionary<string, object>>> playerData =
        new Dictionary<uint, Dictionary<string, Dictionary<string, object>>>();
    private static readonly Dictionary<int, Ranking> rankings = new Dictionary<int, Ranking>();

    /// <summary>The logged-in player (0 until Login).</summary>
    public static uint PlayerId { get; set; }

    public static int GameId { get; set; }

    private static System.DateTime? now;
    private static float nowAt;

    /// <summary>
    /// The server's clock (UTC): the time set (else the machine's at the first read) goes on with the engine's frame
    /// time (unscaled) from that moment; after the engine is reset it goes on from the time set.
    /// </summary>
    public static System.DateTime Now
    {
        get
        {
            float engineTime = UnityEngine.Time.realtimeSinceStartup;
            if (now == null || engineTime < nowAt)
            {
                Now = now ?? System.DateTime.UtcNow;
            }
            return now.Value.AddSeconds(engineTime - nowAt);
        }
        set
        {
            now = value;
            nowAt = UnityEngine.Time.realtimeSinceStartup;
        }
    }

    /// <summary>Whether a store purchase for money (SakashoInAppPurchase) goes through; false (unpaid) unless a test's own call sets it.</summary>
    public static bool PurchasesPaid { get; set; }

    /// <summary>Lots by product id: the items a draw picks from, each a dictionary of the item's fields.</summary>
    public static readonly Dictionary<int, List<Dictionary<string, object>>> Lots = new Dictionary<int, List<Dictionary<string, object>>>();

    /// <summary>Item sets drawn, by the unique key of the draw.</summary>
    public static readonly Dictionary<string, List<Dictionary<string, object>>> ItemSetRecords = new Dictionary<string, List<Dictionary<string, object>>>();

    /// <summary>Products on sale: each a dictionary of the product's fields ("id", "currency_id", "price", ...).</summary>
    public static readonly List<Dictionary<string, object>> Products = new List<Dictionary<string, object>>();

    /// <summary>Currency balances of the logged-in player by currency id.</summary>
    public static readonly Dictionary<int, long> Balances = new Dictionary<int, long>();

    /// <summary>News (informations) the server publishes, newest first; each a dictionary of fields.</summary>
    public static readonly List<Dictionary<string, object>> Informations = new List<Dictionary<string, object>>();

    /// <summary>Inquiries the player sent and the answers, each a dictionary of fields.</summary>
    public static readonly List<Dictionary<string, object>> InquiryResponses = new List<Dictionary<string, object>>();

    /// <summary>A player's progress in one login bonus.</summary>
    public class LoginBonusState
    {
        public int Count;
        public System.DateTime LastDay;
    }

    /// <summary>
    /// Login bonuses: {"id","name","name_for_apis","bonuses":[{"required_count","items":[{"name","value","count"}]}]}.
    /// </summary>
    public static readonly List<Dictionary<string, object>> LoginBonuses = new List<Dictionary<string, object>>();

    /// <summary>Progress in the login bonuses by player and bonus.</summary>
    public static readonly Dictionary<KeyValuePair<uint, int>, LoginBonusState> LoginBonusStates = new Dictionary<KeyValuePair<uint, int>, LoginBonusState>();

    /// <summary>Items given to players (login bonuses, purchases) waiting in their present boxes.</summary>
    public static readonly List<Dictionary<string, object>> Inventories = new List<Dictionary<string, object>>();

    /// <summary>Achievements: {"key","items":[{"item_type","item_value","count"}]} (gems: item_value is the currency ID).</summary>
    public static readonly List<Dictionary<string, object>> Achievements = new List<Dictionary<string, object>>();

    /// <summary>The achievement prizes each player received.</summary>
    public static readonly Dictionary<uint, HashSet<string>> ClaimedAchievements = new Dictionary<uint, HashSet<string>>();

    /// <summary>The device migration passphrase last issued to each player.</summary>
    public static readonly Dictionary<uint, string> Passphrases = new Dictionary<uint, string>();

    /// <summary>Whether each player accepts push notifications.</summary>
    public static readonly Dictionary<uint, bool> NotificationAccepted = new Dictionary<uint, bool>();

    /// <summary>Analysis log lines received, oldest first, with their labels.</summary>
    public static readonly List<KeyValuePair<string, string>> Logs = new List<KeyValuePair<string, string>>();

    private static readonly System.Random random = new System.Random();

    private static readonly List<System.Action> answers = new List<System.Action>();
    private static readonly List<SakashoAPICallContext> answerContexts = new List<SakashoAPICallContext>();

    /// <summary>Calls whose answers wait for the next frame.</summary>
    public static int PendingAnswers
    {
        get { return answers.Count; }
    }

    private static void DeliverAnswers()
    {
        UnityEngine.EngineLoop.BeforeUpdate -= DeliverAnswers;
        var due = answers.ToArray();
        answers.Clear();
        answerContexts.Clear();
        foreach (var answer in due)
        {
            answer();
        }
    }

    /// <summary>
    /// The game lost its connection (it was closed, say): the answers on their way to it never arrive. The work of
    /// those calls was done on the server.
    /// </summary>
    public static void DropConnection()
    {
        foreach (var context in answerContexts)
        {
            context.Cancel();
        }
        DeliverAnswers();
    }

    /// <summary>Starts a session for the player (a new player id when 0).</summary>
    public static uint Login(uint playerId = 0)
    {
        if (playerId == 0)
        {
            playerId = (uint)(playerData.Keys.Count == 0 ? 100001 : playerData.Keys.Max() + 1);
        }
        PlayerId = playerId;
        if (!playerData.ContainsKey(playerId))
        {
            playerData[playerId] = new Dictionary<string, Dictionary<string, object>>();
        }
        return playerId;
    }

    /// <summary>Forgets everything stored.</summary>
    public static void Reset()
    {
        playerData.Clear();
        rankings.Clear();
        Lots.Clear();
        ItemSetRecords.Clear();
        Products.Clear();
        Balances.Clear();
        Informations.Clear();
        InquiryResponses.Clear();
        Logs.Clear();
        NotificationAccepted.Clear();
        Passphrases.Clear();
        Achievements.Clear();
        ClaimedAchievements.Clear();
        LoginBonuses.Clear();
        LoginBonusStates.Clear();
        Inventories.Clear();
        PlayerId = 0;
        PurchasesPaid = false;
        now = null;
        answers.Clear();
        answerContexts.Clear();
        DeckCodeApiServer.Reset();
        SakashoInAppPurchase.Reset();
    }

    internal static Dictionary<string, Dictionary<string, object>> DataOf(uint playerId)
    {
        Dictionary<string, Dictionary<string, object>> data;
        return playerData.TryGetValue(playerId, out data) ? data : null;
    }

    internal static Dictionary<string, Dictionary<string, object>> OwnData()
    {
        if (PlayerId == 0)
        {
            Login();
        }
        return playerData[PlayerId];
    }

    /// <summary>Adds a ranking with its key; rankings are also made on the first score sent.</summary>
    public static Ranking AddRanking(int id, string key)
    {
        Ranking ranking;
        if (!rankings.TryGetValue(id, out ranking))
        {
            ranking = new Ranking { Id = id };
            rankings[id] = ranking;
        }
        ranking.Key = key;
        return ranking;
    }

    internal static Ranking FindRanking(int id)
    {
        Ranking ranking;
        return rankings.TryGetValue(id, out ranking) ? ranking : null;
    }

    internal static IEnumerable<Ranking> AllRankings()
    {
        return rankings.Values;
    }

    private static long inventoryId;

    internal static long NextInventoryId()
    {
        return ++inventoryId;
    }

    internal static int Next(int max)
    {
        return random.Next(max);
    }

    /// <summary>
    /// Runs a call on the server at once; its answer (JSON to onSuccess, or a SakashoError to onError) arrives
    /// on the next frame of the engine loop, as a network answer would. A cancelled call gets no answer (undelivered runs instead).
    /// </summary>
    internal static SakashoAPICallContext Answer(System.Func<object> work, OnSuccess onSuccess, OnError onError, System.Action undelivered = null)
    {
        var context = new SakashoAPICallContext();
        System.Action deliver;
        try
        {
            var json = MiniJSON.Json.Serialize(work());
            deliver = () => onSuccess(json);
        }
        catch (SakashoServerError e)
        {
            deliver = () => onError(e.Error);
        }
        answerContexts.Add(context);
        answers.Add(() =>
        {
            if (!context.IsCancelled)
            {
                deliver();
            }
            else if (undelivered != null)
            {
                undelivered();
            }
        });
        // Re-added each time: the engine loop's Reset forgets its handlers.
        UnityEngine.EngineLoop.BeforeUpdate -= DeliverAnswers;
        UnityEngine.EngineLoop.BeforeUpdate += DeliverAnswers;
        return context;
    }
}

/// <summary>Raised inside the stand-in server to answer with an error.</summary>
internal class SakashoServerError : System.Exception
{
    public SakashoServerError(SakashoErrorId id, string detail = null) : base(id.ToString())
    {
        Error = new SakashoError(id, detail);
    }

    public SakashoError Error { get; private set; }
}
