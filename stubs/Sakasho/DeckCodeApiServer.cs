// Stand-in for the game's deck code web API (set_deck, get_deck): served in process through the WWW stand-in; keeps the decks it is given and answers them back by their codes.
using System.Collections.Generic;
using System.Web;

public static class DeckCodeApiServer
{
    private const string CodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    private static readonly Dictionary<string, Dictionary<string, object>> decksByCode = new Dictionary<string, Dictionary<string, object>>();
    private static readonly Dictionary<string, string> codesByDeck = new Dictionary<string, string>();
    private static string key;

    /// <summary>
    /// Serves set_deck and get_deck under baseUrl (the game reads it from master data: DECK_CODE_API_URL_ANDROID) to
    /// callers that give apiKey (DECK_CODE_API_KEY).
    /// </summary>
    public static void Open(string baseUrl, string apiKey)
    {
        key = apiKey;
        UnityEngine.WWW.ServeInProcess(baseUrl, Serve);
    }

    /// <summary>Forgets the decks stored.</summary>
    public static void Reset()
    {
        decksByCode.Clear();
        codesByDeck.Clear();
    }

    private static KeyValuePair<int, string> Serve(System.Uri uri)
    {
        var query = HttpUtility.ParseQueryString(uri.Query);
        if (query["apikey"] != key)
        {
            return Answer(401, new Dictionary<string, object> { { "error", "bad apikey" } });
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
