/*
 * Keys 0–11 naming matching parameters; the values are contiguous, so appending a key at 12 keeps
 * every existing number unchanged.
 */
namespace Mana.Model.Battle
{
    public enum MatchingParamKey
    {
        PvpCpuUser = 0,
        BattleName = 1,
        SubBattleName = 2,
        BackgroundCandidateList = 3,
        InitPlacementModelList = 4,
        UserProfile = 5,
        UserRank = 6,
        UserRankMatch = 7,
        UserEventMatch = 8,
        ArenaRate = 9,
        ArenaMatchedUserIdList = 10,
        RankingOrder = 11,
    }
}
