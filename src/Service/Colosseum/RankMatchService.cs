/*
 * Runs ranked matches for the player using rank and rank-match master data and the player's own
 * per-match records. It finds the open match for a given time, finds or builds the player's record
 * for a match, applies a battle's outcome to that record, and builds reward lists from reward
 * master rows. A battle result goes through UpdateResult, which changes the record only in memory,
 * so Store must then be called with a transaction to save it. A new record takes its starting rank
 * and stars from the player's record in the previous match by ID order. The reward-extension
 * minutes are read once and then kept per instance.
 */
namespace Mana.Service.Colosseum
{
		using System;
		using System.Collections.Generic;
		using System.Linq;
        using Mana.Framework.GameComponent;
        using Mana.Model.Battle;
    using Mana.Model.Card;
    using Mana.Model.Colosseum.RankMatch;
    using static Mana.Model.Colosseum.RankingReward;
    using Mana.MasterContext;
    using Mana.Model;
	using Mana.Model.MasterData;
	using Mana.Model.PlayerData;
	using Mana.Repository.MasterData;
	using Mana.Repository.PlayerData;
	using Mana.TransactionObject;
    using MasterRankRepository = Mana.Repository.MasterData.RankRepository;
    using MasterRankMatchRepository = Mana.Repository.MasterData.RankMatchRepository;
    using System.Reflection;
    using MIDEFEN.Repository;

    public class RankMatchService
	{
        private IMasterDataRepository<RankModel> _rankRepo;
        private IMasterDataRepository<RankMatchModel> _rankMatchRepo;
        private UserRankMatchRepository _userRankMatchRepository;
        private RankMatchRewardRepository _rankMatchRewardRepository;
        private VariousRepository _variousRepository;

        /// <summary>
        /// Master repositories can be injected, for example in tests; otherwise defaults over
        /// MasterContextMap.Default are used. The two player-data repositories are always created
        /// here.
        /// </summary>
        public RankMatchService(IMasterDataRepository<RankModel> rankRepository = null, IMasterDataRepository<RankMatchModel> rankMatchRepository = null, VariousRepository variousRepository = null)
        {
            _rankRepo       = rankRepository ?? new MasterRankRepository(MasterContextMap.Default);
            _rankMatchRepo  = rankMatchRepository ?? new MasterRankMatchRepository(MasterContextMap.Default);
            _userRankMatchRepository = new UserRankMatchRepository();
            _rankMatchRewardRepository = new RankMatchRewardRepository();
            _variousRepository = variousRepository ?? new VariousRepository();
        }

        /// <summary>
        /// -1 means "not loaded yet". The loaded value comes from a uint, so it is never negative,
        /// and the setting is read at most once per instance.
        /// </summary>
        double _additionalMinutes = -1;
        private double AdditionalMinutes
        {
            get
            {
                if (_additionalMinutes < 0)
                {
                    // Extra minutes after a match's close during which it still counts as open;
                    // CurrentRankMatch and CanSendResult pass this, while CurrentOpendRankMatch
                    // passes 0.
                    _additionalMinutes = _variousRepository.UintValue("EVENT_MATCH_REWARD_EXTENSION_TIME");
                }
                return _additionalMinutes;
            }
        }

        /// <summary>
        /// Order matters: stars first, then rate, then final order (which reads the rate just
        /// updated), then opponent history, and RecordResult last. Only the model is mutated;
        /// nothing is persisted here.
        /// </summary>
        public void UpdateResult(BattleInfo battleInfo, UserRankMatchModel userRankMatchModel, bool isWon, RankModel curRankModel, RankModel prevRankModel = null)
		{
            if (isWon)
            {
                /// レート星から昇格した直後の勝利による星数加算しない。
                uint ignoreOnStarBonusRankId = uint.Parse(_variousRepository.Value("STOP_BONUS_STAR_RANK_ID"));
                // A win adds a star only when the current rank ID is above the configured stop ID.
                // For example, with a setting of 5, rank 6 gets the star and rank 5 does not.
                // uint.Parse throws if the setting is not numeric.
                bool canAdd = ignoreOnStarBonusRankId < curRankModel.ID;
                /// レーティング予選は星獲得不可にするため
                if (userRankMatchModel.RankMatchId == 10018u)
                {
                    canAdd = true;
                }
                userRankMatchModel.AddStar(1, curRankModel, prevRankModel, canAdd);
            }
            else
            {
                // On a loss, NeedPenalty decides whether one star is taken; otherwise AddStar
                // still runs with 0, so the rank state is always passed through AddStar.
                bool isLose = userRankMatchModel.NeedPenalty(curRankModel);
                userRankMatchModel.AddStar(isLose ? -1 : 0, curRankModel, prevRankModel, true);
            }

            // The rate formula depends on the match type. Both formulas take the player's current
            // rate, the opponent's rate and the outcome.
            RatingLogic ratingLogic = new RatingLogic();
            int rate;
            if (userRankMatchModel.IsManaRateRankMatch())
            {
                rate = ratingLogic.CalcManaRate((int)userRankMatchModel.Rate, battleInfo.OpponentUser.Rate.Value, isWon);
            }
            else
            {
                rate = ratingLogic.CalcDefaultELORate((int)userRankMatchModel.Rate, battleInfo.OpponentUser.Rate.Value, isWon);
            }
            userRankMatchModel.UpdateRate((uint)rate);
            uint finalRankOrder;
            // Final order only matters in rank S. For ELO matches it is the rate just computed
            // above, so this battle already counts; otherwise it is StartNum. Outside rank S it is
            // 0.
            if (userRankMatchModel.IsRankS)
            {
                RankMatchModel rankMatchModel = _RankMatchModelByRankMatchId(userRankMatchModel.RankMatchId);
                if (rankMatchModel.IsELORateRankMatch())
                {
                    finalRankOrder = userRankMatchModel.Rate;
                }
                else
                {
                    finalRankOrder = userRankMatchModel.StartNum;
                }
            }
            else
            {
                finalRankOrder = 0;
            }
            // Keeps a window of recent opponent IDs, oldest first. An opponent ID of 0 leaves the
            // list untouched, and duplicates are kept.
            List<uint> userArray = userRankMatchModel.OpponentUserIds.ToList<UInt32>();
            uint opponentUserId = battleInfo.OpponentUser.UserId;
            if (opponentUserId > 0)
            {
                userArray.Add(opponentUserId);
                uint maxNum = _variousRepository.UintValue("RANK_MATCH_EXCLUDED_MATCHED_USER_NUM");
                //! 配列の数がマスタデータ設定値よりも多い場合、古い要素から削除する
                if (userArray.Count > maxNum)
                {
                    // Trims from the front. For example, with a limit of 3, [a,b,c] plus d gives 4
                    // entries, so 1 is removed and [b,c,d] remains. A limit of 0 empties the list.
                    userArray.RemoveRange(0, userArray.Count - ((int)maxNum));
                }
                userRankMatchModel.UpdateOpponentUserIds(userArray.ToArray());
            }
            userRankMatchModel.RecordResult(isWon, finalRankOrder);
        }

        public RankMatchModel CurrentRankMatch(DateTime now)
		{
            // Returns the first master match, in repository order, that is open at now with the
            // extension added, or null if none is.
            return this._rankMatchRepo.CreateAll().Find((RankMatchModel a) => a.IsOpen(now, AdditionalMinutes));
		}

        public RankMatchModel CurrentOpendRankMatch(DateTime now)
        {
            return this._rankMatchRepo.CreateAll().Find((RankMatchModel a) => a.IsOpen(now, 0d));
        }

		public UserRankMatchModel CurrentUserRankMatch(DateTime now)
		{
			var rankMatchModel = CurrentRankMatch(now);
			// With no open match there is no record; otherwise the result is an existing record or
			// a new unsaved one.
			if (rankMatchModel == null) return null;
			return FindOrCreateUserRankMatchModel(rankMatchModel.ID);
		}

        public UserRankMatchModel LatestUserRankMatch()
        {
            // The record with the largest RankMatchId, or null when the player has none.
            return _userRankMatchRepository.CreateAll().OrderByDescending(item => item.RankMatchId).FirstOrDefault();
        }

        public UserRankMatchModel CreateHighestMaxRankUserRankMatch()
        {
            // Returns the record with the smallest MaxRank value; ties go to the newest match ID.
            return _userRankMatchRepository.CreateAll().OrderBy(item => item.MaxRank).ThenByDescending(item => item.RankMatchId).FirstOrDefault();
        }

        public List<UserRankMatchModel> CreateAllUserRankMatch()
        {
            return _userRankMatchRepository.CreateAll();
        }

        UserRankMatchModel _FindUserRankMatchModel(uint rankMatchId)
        {
            var allRankMatchModels = _userRankMatchRepository.CreateAll();
            return allRankMatchModels.Find(a => a.RankMatchId == rankMatchId);
        }

        /// <summary>
        /// When several records share the match ID, picks the one with the most games (WinNum +
        /// LoseNum). The sort is stable, so ties keep repository order.
        /// </summary>
        UserRankMatchModel _FindBaseUserRankMatchModel(uint rankMatchId)
        {
            var allRankMatchModels = _userRankMatchRepository.CreateAll();
            return allRankMatchModels
                .OrderByDescending(a => (a.WinNum + a.LoseNum))
                .FirstOrDefault(a => a.RankMatchId == rankMatchId);
        }

        public UserRankMatchModel FindOrCreateBaseUserRankMatchModel(uint rankMatchId)
        {
            var rankMatchModel = _FindBaseUserRankMatchModel(rankMatchId);
            return _FindOrCreateUserRankMatchModel(rankMatchId, rankMatchModel);
        }


        public UserRankMatchModel FindOrCreateUserRankMatchModel(uint rankMatchId)
        {
            var rankMatchModel = _FindUserRankMatchModel(rankMatchId);
            return _FindOrCreateUserRankMatchModel(rankMatchId, rankMatchModel);
        }

        /// <summary>
        /// Returns the given record when it is non-null. Otherwise it builds a new, unsaved record
        /// that starts at Config.DEFAULT_RANK_ID with 0 stars.
        /// </summary>
        UserRankMatchModel _FindOrCreateUserRankMatchModel(uint rankMatchId, UserRankMatchModel userRankMatchModel)
        {
            if (userRankMatchModel != null) return userRankMatchModel;

            // 初期ランクはDefinition時点ではなく、遷移地点で毎回決める
            uint initRank = Config.DEFAULT_RANK_ID;
            uint initStarNum = 0;

            var curMatchModel = _rankMatchRepo.CreateById(rankMatchId);
            // The match ID must exist in master data.
            MANA_ASSERT.IsNotNull(curMatchModel, string.Empty);
            var prevMatchModel = GetPreviousRankMatch(curMatchModel);

            // Carry-over from the previous match by ID. For example, if the previous record's rank
            // row has NextInitRankId 3 and NextInitStarNum 2, the new record starts at rank 3 with
            // 2 stars. With no previous match or no record for it, the defaults stay.
            if (prevMatchModel != null)
            {
                var prevUserMatchModel = this._FindUserRankMatchModel(prevMatchModel.ID);
                if (prevUserMatchModel != null)
                {
                    var prevRankModel = this._rankRepo.CreateById(prevUserMatchModel.Rank);
                    initRank = prevRankModel.NextInitRankId;
                    initStarNum = (uint)prevRankModel.NextInitStarNum;
                }
            }
            // ELO matches start at Config.RankMatch.INITIAL_ELO_RATE; other matches start at 0.
            uint initRate = curMatchModel.IsELORateRankMatch() ? Config.RankMatch.INITIAL_ELO_RATE : 0;
            return userRankMatchModel ?? new UserRankMatchModel(0, rankMatchId, initStarNum, 0, initRank, initRank, initRate, initRate, 0, 0, 0, 0, 0, 0, 0, new uint[0]);
        }

        public void Store(UserRankMatchModel userRankMatchModel, IStorableDaoTransaction tx)
        {
            // Saves within the caller's transaction; changes from UpdateResult are lost without
            // this call.
            _userRankMatchRepository.Store(userRankMatchModel, tx);
        }

        public RankMatchModel _RankMatchModelByRankMatchId(uint rankMatchId)
        {
            // Linear search; returns null for an unknown ID. UpdateResult and
            // GetNeedDisplayResults use the result without a null check, so their IDs must exist.
            return _rankMatchRepo.CreateAll().Find((RankMatchModel e) => e.ID == rankMatchId);
        }

        // @note NeedDisplayResult == 結果画面の表示待ちのランクマッチ
        // @note && 報酬をもらっていない状態
        // @note && 開催中のランクマッチ以外
        // @note ソート条件: 開催の古い順
        public List<RankMatchModel> GetNeedDisplayResults(DateTime now, double offsetMinutes)
        {
            // Keeps each unrewarded record whose match is not expired and accepts reward claims at
            // now plus offsetMinutes. It maps these to master matches sorted by EndTime ascending.
            // Two records for one match give two entries.
            var models = _userRankMatchRepository.CreateAll();

            var ret = models
                        .Where(item =>
                        {
                            if (item.HasGotReward()) return false;
                            var matchModel = _RankMatchModelByRankMatchId(item.RankMatchId);
                            if (matchModel.IsExpired()) return false;
                            return matchModel.CanClaimRewards(now, offsetMinutes);
                        })
                        .Select(item => _RankMatchModelByRankMatchId(item.RankMatchId))
                        .OrderBy(item => item.EndTime)
                        .ToList();
            return ret;
        }

        public UserRankMatchModel GetNeedDisplayResult(uint rankMatchModelId)
        {
            var models = _userRankMatchRepository.CreateAll();

            // Among unrewarded, unexpired records for the given match, the one with the most games
            // comes first. At least one must exist; otherwise ret[0] throws
            // ArgumentOutOfRangeException.
            var ret = models.OrderByDescending(a => (a.WinNum + a.LoseNum))
                          .Where(item =>
                          {
                              if (item.RankMatchId != rankMatchModelId) return false;
                              if (item.HasGotReward()) return false;
                              var matchModel = _RankMatchModelByRankMatchId(item.RankMatchId);
                              if (matchModel.IsExpired()) return false;

                              return true;
                          })
                          .ToList();
            return ret[0];
        }

        public RankResolver GetRankResolver()
        {
            return new RankResolver(_rankRepo);
        }

        public RankModel FindRank(uint rank)
        {
            return this._rankRepo.CreateById(rank);
        }

        public RankMatchModel GetNextRankMatch(RankMatchModel rankMatchModel)
        {
            // Smallest match ID above the given one; null after the last match.
            var nextRankMatch = _rankMatchRepo.CreateAll().OrderBy(a => a.ID).FirstOrDefault(a => a.ID > rankMatchModel.ID);
            MANA_ASSERT.IsNotNull("not found next rankmatch id=" + rankMatchModel.ID, string.Empty);
            return nextRankMatch;
        }

        public RankMatchModel GetPreviousRankMatch(RankMatchModel rankMatchModel)
        {
            // Largest match ID below the given one; null for the first match.
            var nextRankMatch = _rankMatchRepo.CreateAll().OrderByDescending(a => a.ID).FirstOrDefault(a => a.ID < rankMatchModel.ID);
            return nextRankMatch;
        }

        public bool CanSendResult(DateTime cachedTime, DateTime nowTime, int startingWinNum, int startingLoseNum, bool shouldCheckWinLoseNum)
        {
			// The match is chosen with cachedTime but must still be open, extension included, at
			// nowTime.
			var currentRankMatch = CurrentRankMatch(cachedTime);
            if (currentRankMatch == null) return false;
            if (currentRankMatch.IsOpen(nowTime, AdditionalMinutes) == false) return false;
            var userRankMatchModel = FindOrCreateUserRankMatchModel(currentRankMatch.ID);
            // Rejects the result if the record's counts moved since the given starting values. For
            // example, if it started at 3-2 and the record is now 4-2, the method returns false.
            if (shouldCheckWinLoseNum)
            {
                if ((int)userRankMatchModel.WinNum != startingWinNum || (int)userRankMatchModel.LoseNum != startingLoseNum)
                {
                    return false;
                }
            }
            return true;
        }

        // @used 編成画面の報酬
        public List<RankMatchRankingReward> GetRewardListByRankMatchId(uint rankMatchId)
        {
            // Rows stay in repository order; GetNextRewardOrder depends on that order.
            var rewards = this._rankMatchRewardRepository.CreateAll().FindAll(obj => obj.RankMatchId == rankMatchId);
            var list = rewards.Select(item => ParseRankMatchRewardModel(item));
            return list.ToList<RankMatchRankingReward>();
        }

        // @used ランクマッチの報酬一覧で一般ランクの報酬一覧の表示用
        public List<RankMatchRankingReward> GetViewableRewardListByRankMatchIdAndMaxRank(uint rankMatchId, uint maxRank)
        {
            List<RankMatchRewardModel> rewards = this._rankMatchRewardRepository.CreateAll().FindAll(obj => obj.RankMatchId == rankMatchId);
            IEnumerable<RankMatchRankingReward> list;
            // An S-rank maxRank shows only S-rank rows. Any other maxRank shows every non-S row,
            // whatever its value.
            if (maxRank == Config.SRANK_ID)
            {
                list = rewards
                        .Where(rankMatchRewardModel => rankMatchRewardModel.RankId == Config.SRANK_ID)
                        .Select(rankMatchRewardModel => ParseRankMatchRewardModel(rankMatchRewardModel));
            }
            else
            {
                list = rewards
                       .Where(rankMatchRewardModel => rankMatchRewardModel.RankId != Config.SRANK_ID)
                       .Select(rankMatchRewardModel => ParseRankMatchRewardModel(rankMatchRewardModel));
            }
            return list.ToList<RankMatchRankingReward>();
        }

        public RankMatchRankingReward ParseRankMatchRewardModel(RankMatchRewardModel item)
        {
            CardInfo[] cardInfos = _MakeCardInfo(item);

            var rewardItemModels = new List<RewardItemModel>();
            Type type = item.GetType();
            // Reads numbered slots 1 to 6 (ItemTypeN, NumN, IdN) by reflection. A slot is kept
            // only when both its type and count are nonzero. Each property must exist and hold a
            // uint, or the lookup or unboxing throws.
            for (int i = 1; i < 7; i++)
            {
                PropertyInfo ItemTypInfo = type.GetProperty("ItemType" + i);
                uint itemType = (uint)ItemTypInfo.GetValue(item, null);

                PropertyInfo NumInfo = type.GetProperty("Num" + i);
                uint itemNum = (uint)NumInfo.GetValue(item, null);

                PropertyInfo IdInfo = type.GetProperty("Id" + i);
                uint itemId = (uint)IdInfo.GetValue(item, null);

                if (itemType != 0 && itemNum != 0)
                {
                    rewardItemModels.Add(new RewardItemModel(itemType, itemNum, itemId));
                }
            }
            var rank = FindRank(item.RankId);
            return new RankMatchRankingReward(item.ID, (int)item.MinOrder, (int)item.MaxOrder, rank, cardInfos, rewardItemModels);
        }

        private static CardInfo[] _MakeCardInfo(RankMatchRewardModel item)
        {
            // An empty list gives no cards. Otherwise there is one entry per comma-separated
            // piece; for example, "101,x,103" gives [card 101, null, card 103].
            if (item.CardIdList == string.Empty)
            {
                return new CardInfo[0];
            }
            var cardIdSplits = item.CardIdList.Split(new char[] { ',' });
            CardInfo[] cardInfos = new CardInfo[cardIdSplits.Length];
            for (int i = 0; i < cardIdSplits.Length; ++i)
            {
                var cardId = cardIdSplits[i];
                try
                {
                    cardInfos[i] = CardInfo.Create(Convert.ToUInt32(cardId));
                }
                catch (System.FormatException)
                {
                    //! 数値への変換が失敗した場合該当のカードのみ非表示にする
                    cardInfos[i] = null;
                }
            }
            return cardInfos;
        }

        /// <summary>
        /// Finds the first band, in list order, that contains currentOrder and returns the band
        /// before it. For example, with bands 1-1, 2-10 and 11-100, order 15 returns 2-10, order 1
        /// returns null, and order 500 matches none and returns 11-100.
        /// </summary>
        public RankMatchRankingReward GetNextRewardOrder(UserRankMatchModel userRankMatch, uint currentOrder)
        {
            List<RankMatchRankingReward> rewardList = GetRewardListByRankMatchId(userRankMatch.RankMatchId);
            MANA_ASSERT.IsNotNull(rewardList, string.Empty);
            int index = 0;
            for (int i = 0; i < rewardList.Count; i++)
            {
                RankMatchRankingReward rankReward = rewardList[i];
                if (rankReward.MinOrder <= currentOrder && currentOrder <= rankReward.MaxOrder)
                {
                    break;
                }
                ++index;
            }
            if (index == 0)
            {
                return null;
            }

            if (index == rewardList.Count)
            {
                return rewardList[rewardList.Count - 1];
            }
            return rewardList[index - 1];
        }

        public RankMatchRankingReward GetReward(UserRankMatchModel userRankMatch)
        {
            // Looks up by match, MaxRank and FinalRankOrder; returns null when no row fits.
            RankMatchRewardModel rewardModel = _rankMatchRewardRepository.CreateByRankMatchIdAndRankAndRankingNum(userRankMatch.RankMatchId, userRankMatch.MaxRank, userRankMatch.FinalRankOrder);
            if (rewardModel == null)
            {
                return null;
            }
            return ParseRankMatchRewardModel(rewardModel);
        }

        public RankMatchRankingReward GetReward(RankData rankData)
        {
            // Needs an open match at the current JST time; otherwise rankMatchModel is null and
            // .ID throws.
            DateTime time = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            var rankMatchModel = CurrentRankMatch(time);
            // The player is always treated as S rank, with rankData.Rank as the ranking order.
            RankMatchRewardModel rewardModel = _rankMatchRewardRepository.CreateByRankMatchIdAndRankAndRankingNum(rankMatchModel.ID, Mana.Model.Config.SRANK_ID, (uint)rankData.Rank);
            if (rewardModel == null)
            {
                return null;
            }
            return ParseRankMatchRewardModel(rewardModel);
        }
    }
}
