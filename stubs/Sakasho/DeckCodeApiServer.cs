// Stand-in for the game's deck code web API (set_deck, get_deck): served in process through the WWW stand-in from the start, at whatever address the game's master data gives it (DECK_CODE_API_URL_ANDROID); keeps the decks it is given and answers them back by their codes.
using System.Collections.Generic;
using System.Web;

public static class DeckCodeApiServer
{
    private const string CodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    private static readonly Dictionary<string, Dictionary<string, object>> decksByCode = new Dictionary<string, Dictionary<string, object>>();
    private static readonly Dictionary<string, string> codesByDeck = new Dictionary<string, string>();

    /// <summary>
    /// The API is up as soon as the program runs: set_deck and get_deck are served to callers that give an API key
    /// (the game's DECK_CODE_API_KEY).
    /// </summary>
#pragma warning disable CA2255 // the stand-ins' assembly is the host's web: its service is up once it loads
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Open()
    {
        UnityEngine.WWW.ServeInProcess(Serve, "/set_deck", "/get_deck");
    }
#pragma warning restore CA2255

    /// <summary>Forgets the decks stored.</summary>
    public static void Reset()
    {
        decksByCode.Clear();
        codesByDeck.Clear();
    }

    private static KeyValuePair<int, string> Serve(System.Uri uri)
    {
        var query = HttpUtility.ParseQueryString(uri.Query);
        if (string.IsNullOrEmpty(query["apikey"]))
        {
            return Answer(401, new Dictionary<string, object> { { "error", "no apikey" } });
        }
        string path = uri.AbsolutePath.TrimEnd('/');
        if (path.EndsWith("/set_deck"))
        {
            return SetDeck(query["alliance_id"], query["guardian_id"], query["card_ids"]);
        }
        if (path.EndsWith("/get_deck"))
        {
            Dictionary<string, object> deck;
            if (query["code"] == null || !decksByCode.TryGetValue(query["code"], out deck))
            {
                return Answer(404, new Dictionary<string, object> { { "error", "no deck has this code" } });
            }
            return Answer(200, new Dictionary<string, object> { { "response", new Dictionary<string, object> { { "deck", deck } } } });
        }
        return Answer(404, new Dictionary<string, object> { { "error", "no such call" } });
    }

    /// <summary>Stores the deck under a new code; the same deck again gets the code it got before.</summary>
    private static KeyValuePair<int, string> SetDeck(string allianceId, string guardianId, string cardIds)
    {
        long alliance;
        if (!long.TryParse(allianceId, out alliance) || string.IsNullOrEmpty(guardianId) || string.IsNullOrEmpty(cardIds))
        {
            return Answer(400, new Dictionary<string, object> { { "error", "alliance_id, guardian_id and card_ids are needed" } });
        }
        string deckKey = alliance + "|" + guardianId + "|" + cardIds;
        string code;
        if (!codesByDeck.TryGetValue(deckKey, out code))
        {
            code = Encode(decksByCode.Count + 1);
            codesByDeck[deckKey] = code;
            decksByCode[code] = new Dictionary<string, object>
            {
                { "alliance_id", alliance },
                { "guardian_id", guardianId },
                { "card_ids", new List<object>(cardIds.Split(',')) },
            };
        }
        return Answer(200, new Dictionary<string, object> { { "response", new Dictionary<string, object> { { "code", code } } } });
    }

    /// <summary>The deck's number as a code of at least four letters.</summary>
    private static string Encode(int number)
    {
        string code = string.Empty;
        do
        {
            code = CodeLetters[number % CodeLetters.Length] + code;
            number /= CodeLetters.Length;
        }
        while (number > 0 || code.Length < 4);
        return code;
    }

    private static KeyValuePair<int, string> Answer(int status, Dictionary<string, object> body)
    {
        return new KeyValuePair<int, string>(status, MiniJSON.Json.Serialize(body));
    }
}
