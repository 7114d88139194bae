/*
 * Holds a rank match result: rank-up and bonus flags, current and next title strings, final and
 * next rank values, the final rating and the ranking reward. Several fields have fixed initial
 * values, such as rank number 999 and rank names "XX" and "YY", until they are assigned.
 */
using Mana.Model.Colosseum;
using Mana.Model.MasterData;
using Mana.Model.Colosseum.EventMatch;

public class RankMatchResultParam {
    public bool hasRankUp = false;
    public bool hasBonus = false;


    public string currTitle = "currTitle";
    public string nextTitle = "nextTitle";

    public string finalRankName = "XX";
    public uint finalRankNum = 999;
    public uint finalRankId = 0;
    public int finalStarNum;
    public uint finalRatingNum;

    public string nextRankName = "YY";
    public int nextStarBaseNum = 3;
    public uint nextRankId = 0;
    public int  nextInitStarNum;
    public RankingReward rankingReward;

    public bool isFinalELORateRankMatch;
}
