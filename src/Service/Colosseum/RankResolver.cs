/*
 * Answers display questions about a player's rank-match record: current and pre-promotion rank,
 * stars and rate, with star bases and names looked up in rank master data. A previous rank ID of 0
 * means unset and falls back to the current rank.
 */
namespace Mana.Service.Colosseum
{
	using Mana.Model.MasterData;
	using Mana.Model.PlayerData;
    using MIDEFEN.Repository;
    using Mana.Model;

    public class RankResolver
	{
        private IMasterDataRepository<RankModel> _rankRepo;

        public RankResolver(IMasterDataRepository<RankModel> rankRepository)
        {
            _rankRepo = rankRepository;
        }

		// @note ランクIDの現在値を返す
		public uint CurRankId(UserRankMatchModel model)
		{
			return model.Rank;
		}

		public int CurStarBaseNum(UserRankMatchModel model)
		{
			// Each call queries the repository again; nothing is cached.
			var curRankModel = _rankRepo.CreateById(model.Rank);
			return curRankModel.StarBaseNum;
		}

		public string CurRankName(UserRankMatchModel model)
		{
			var curRankModel = _rankRepo.CreateById(model.Rank);
			return curRankModel.RankName;
		}

		// @note 昇格前のランクIDを返す
		public uint PrevRankId(UserRankMatchModel userRankMatchModel)
		{
			if (userRankMatchModel.PrevRankId == 0)  // 未設定時は現在値を返す
			{
				return userRankMatchModel.Rank;
			}
			return userRankMatchModel.PrevRankId;
		}

		// @note 昇格前の星数
		public int PrevStarNum(UserRankMatchModel model)
		{
			return (int)model.PrevStarNum;
		}

		public int PrevStarBaseNum(UserRankMatchModel model)
		{
            if (model.PrevRankId == 0)  // 未設定時は現在値を返す
			{
				return CurStarBaseNum(model);
			}
			// PrevRankId is nonzero here, so it must exist in master data.
			var curRankModel = _rankRepo.CreateById(model.PrevRankId);
			return curRankModel.StarBaseNum;
		}

		public int CurRate(UserRankMatchModel model)
		{
			return (int)model.Rate;
		}

		public int PrevRate(UserRankMatchModel model)
		{
			return (int)model.PrevRate;
		}

		public string PrevRankName(UserRankMatchModel model)
		{
			// Uses PrevRankId, so an unset previous rank shows the current rank's name.
			var curRankModel = _rankRepo.CreateById(PrevRankId(model));
			return curRankModel.RankName;
		}
	}
}
