/*
 * Flattens a past rank match season, the user's result in it and the rank reached into values
 * fixed once in the constructor.
 */
using Mana.Model.MasterData;
using Mana.Model.PlayerData;

namespace Mana.Model.Colosseum.RankMatch
{
    public class PastRankingView
    {
        public PastRankingView(RankMatchModel rankMatchModel, UserRankMatchModel userRankMatchModel, RankModel rankModel)
        {
            Title = rankMatchModel.Name;
            RankName = rankModel.RankName;
            RankId = (int)rankModel.ID;
            // Stores the rating only for ELO-rated matches; other matches store the dash from
            // Config.VOID_TEXT.
            ratingNum = rankMatchModel.IsAfterELORateRankMatch() ? userRankMatchModel.Rate.ToString() : Config.VOID_TEXT;
            rankingNum = (int)userRankMatchModel.FinalRankOrder;
            // A user state of 2 is taken to mean the ranking is final.
            IsRankingFixed = userRankMatchModel.State == 2;
        }

        public string Title { get; private set; }
        public string RankName { get; private set; }
        public int RankId { get; private set; }
        public string ratingNum { get; private set; }
        public int rankingNum { get; private set; }
        public bool IsRankingFixed { get; private set; }
    }
}
