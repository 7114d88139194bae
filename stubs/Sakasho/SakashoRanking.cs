// Stand-in for the Sakasho game server SDK: rankings (scores, ranks, rewards) over SakashoServer.
using System.Collections.Generic;
using System.Linq;

public static class SakashoRanking
{
    private static SakashoServer.Ranking Find(int rankingId)
    {
        var ranking = SakashoServer.FindRanking(rankingId);
        if (ranking == null)
        {
            throw new SakashoServerError(SakashoErrorId.RANKING_NOT_FOUND);
        }
        return ranking;
    }

    private static int RankOf(SakashoServer.Ranking ranking, double score)
    {
        return 1 + ranking.Records.Count(r => r.Score > score);
    }

    private static List<object> Ranks(SakashoServer.Ranking ranking, IEnumerable<SakashoServer.RankingRecord> records)
    {
        return records.Select(r => (object)new Dictionary<string, object>
        {
            ["player_id"] = (long)r.PlayerId,
            ["rank"] = (long)RankOf(ranking, r.Score),
            ["score"] = (long)r.Score,
            ["extra"] = r.Extra ?? string.Empty,
        }).ToList();
    }

    private static List<SakashoServer.RankingRecord> Ordered(SakashoServer.Ranking ranking)
    {
        return ranking.Records.OrderByDescending(r => r.Score).ThenBy(r => r.PlayerId).ToList();
    }

    /// <summary>Keeps the player's best score in the ranking (made on first use); answers rank and score.</summary>
    public static SakashoAPICallContext UpdateRankingScore(int rankingId, double score, string extra, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var ranking = SakashoServer.FindRanking(rankingId) ?? SakashoServer.AddRanking(rankingId, rankingId.ToString());
            if (ranking.Closed)
            {
                throw new SakashoServerError(SakashoErrorId.RankingTermClosed);
            }
            if (extra != null && extra.Length > 1024)
            {
                throw new SakashoServerError(SakashoErrorId.EXTRA_SIZE_EXCESSIVE);
            }
            var playerId = SakashoLoginSetting.PlayerId;
            var record = ranking.Records.FirstOrDefault(r => r.PlayerId == playerId);
            if (record == null)
            {
                record = new SakashoServer.RankingRecord { PlayerId = playerId, Score = score, Extra = extra };
                ranking.Records.Add(record);
            }
            else if (score >= record.Score)
            {
                record.Score = score;
                record.Extra = extra;
            }
            return new Dictionary<string, object> { ["rank"] = (long)RankOf(ranking, record.Score), ["score"] = (long)record.Score };
        }, onSuccess, onError);
    }

    /// <summary>Answers one page (from 1) of the best scores under "ranks".</summary>
    public static SakashoAPICallContext GetTopRanks(int rankingId, int rankType, int page, int ipp, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var ranking = Find(rankingId);
            var ordered = Ordered(ranking);
            var pageRecords = ordered.Skip((page - 1) * ipp).Take(ipp);
            return new Dictionary<string, object>
            {
                ["ranks"] = Ranks(ranking, pageRecords),
                ["page"] = (long)page,
                ["ipp"] = (long)ipp,
                ["total"] = (long)ordered.Count,
                ["has_next"] = page * ipp < ordered.Count,
            };
        }, onSuccess, onError);
    }

    /// <summary>Answers the records from `from` to `to` places around the player's own under "ranks".</summary>
    public static SakashoAPICallContext GetRanksAroundSelf(int rankingId, int rankType, int from, int to, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var ranking = Find(rankingId);
            var ordered = Ordered(ranking);
            var index = ordered.FindIndex(r => r.PlayerId == SakashoLoginSetting.PlayerId);
            if (index < 0)
            {
                throw new SakashoServerError(SakashoErrorId.PLAYER_NOT_IN_RANKING);
            }
            var start = System.Math.Max(0, index + from);
            var end = System.Math.Min(ordered.Count - 1, index + to);
            return new Dictionary<string, object>
            {
                ["ranks"] = Ranks(ranking, ordered.Skip(start).Take(end - start + 1)),
                ["page"] = 1L,
                ["ipp"] = (long)(end - start + 1),
                ["total"] = (long)ordered.Count,
                ["has_next"] = false,
            };
        }, onSuccess, onError);
    }

    /// <summary>Answers {"rankings":[{"id","name_for_api"}]} for the known keys; none known is an error.</summary>
    public static SakashoAPICallContext GetRankingRecordsByKeys(string[] keys, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var found = SakashoServer.AllRankings().Where(r => keys.Contains(r.Key)).ToList();
            if (found.Count == 0)
            {
                throw new SakashoServerError(SakashoErrorId.RANKINGS_KEYS_NOT_FOUND);
            }
            return new Dictionary<string, object>
            {
                ["rankings"] = found.Select(r => (object)new Dictionary<string, object> { ["id"] = (long)r.Id, ["name_for_api"] = r.Key }).ToList(),
            };
        }, onSuccess, onError);
    }

    /// <summary>Marks the player's reward of a ranking claimed (once); a player with no record is an error.</summary>
    public static SakashoAPICallContext ClaimRankingRewards(int rankingId, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var ranking = Find(rankingId);
            if (!ranking.Records.Any(r => r.PlayerId == SakashoLoginSetting.PlayerId))
            {
                throw new SakashoServerError(SakashoErrorId.RANKING_RECORD_NOT_FOUND);
            }
            var first = ranking.Claimed.Add(SakashoLoginSetting.PlayerId);
            return new Dictionary<string, object> { ["claimed"] = first, ["inventory_ids"] = new List<object>() };
        }, onSuccess, onError);
    }
}
