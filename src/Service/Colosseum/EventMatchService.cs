/*
 * Answers questions about the event match the player is in: which event and league are open now,
 * the player's record for that event, a league's reward tiers and which tier a ranking order falls
 * in, and the history of finished leagues. Most lookups start from the league master data, treat
 * the first league passing IsOpen as current, and then find the player's record by event or league
 * id. Battle results go through CanSendResult, ProcessWinLose and AddOpponentUserId, which check
 * or change a UserEventMatchModel in memory. Store writes that model through a transaction the
 * caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Mana;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Card;
using Mana.Model.Colosseum.EventMatch;
using Mana.Library;
using Mana.MasterContext;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.TransactionObject;
using Mana.Model.Colosseum;
using static Mana.Model.Colosseum.RankingReward;
using Mana.Model.EventMatch;
using MIDEFEN.Repository;

namespace Mana.Service.Colosseum
{
    public class EventMatchService
    {
        /// <summary>
        /// Extra point a POINT-type win earns on a streak. BASIC_WIN_POINT is the point for any
        /// win, and the same amount is taken back on a POINT-type loss.
        /// </summary>
        private const int NUM_BONUS_POINT = 1;
        private const int BASIC_WIN_POINT = 1;

        /// <summary>
        /// Reports how a result was scored, with the ordinary win point and the streak bonus kept
        /// apart. ProcessWinLose adds their sum to the record but returns them separately.
        /// </summary>
        public class Result
        {
            public Result(int winPoint, int bonusPoint)
            {
                WinPoint = winPoint;
                BonusPoint = bonusPoint;
            }

            public int WinPoint { get; private set; }
            public int BonusPoint { get; private set; }
        }

        private IMasterDataRepository<EventMatchModel> _eventMatchRepository;
        private IMasterDataRepository<EventLeagueModel> _eventLeagueRepository;
        private UserEventMatchRepository _userEventMatchRepository;
        private EventRewardRepository _eventRewardRepository;
        private VariousRepository _variousRepository;
        private RankMatchService _rankMatchService;
        /// <summary>
        /// A negative value means the extension has not been loaded yet; AdditionalMinutes replaces
        /// it on first read.
        /// </summary>
        private double _additionalMinutes = -1;

        public EventMatchService(
            IMasterDataRepository<EventMatchModel> eventMatchRepository = null,
            IMasterDataRepository<EventLeagueModel> eventLeagueRepository = null
        )
        {
            _eventMatchRepository = eventMatchRepository ??
                new EventMatchRepository(MasterContextMap.Default);
            _eventLeagueRepository = eventLeagueRepository ??
                new EventLeagueRepository(MasterContextMap.Default);

            _userEventMatchRepository = new UserEventMatchRepository();
            _eventRewardRepository = new EventRewardRepository();
            _variousRepository = new VariousRepository();
            _rankMatchService = new RankMatchService();
        }

        /// <summary>
        /// Reads the setting once and caches it. The stored value is unsigned, so after the first
        /// load it is never negative and later reads skip the repository. It is passed to IsOpen
        /// where the extended window applies, whereas CurrentOpenedEventMatch and OpenedEventLeague
        /// pass 0.
        /// </summary>
        private double AdditionalMinutes
        {
            get
            {
                if (_additionalMinutes < 0)
                    _additionalMinutes = _variousRepository.UintValue("EVENT_MATCH_REWARD_EXTENSION_TIME");
                return _additionalMinutes;
            }
        }

        /// <summary>
        /// Returns null when no event is current or the player has no record for it. The record is
        /// matched by event id, not by league id, so the player keeps the same record for the whole
        /// event.
        /// </summary>
        public UserEventMatch GetCurrentUserEventMatch(DateTime nowTime)
        {
            var eventMatch = CurrentEventMatch(nowTime);
            if (eventMatch == null)
                return null;

            // 既に存在していたらそれを返す
            // 500戦になっても イベント終了まではそのイベントを返却しなければならないことに注意
            var userEventMatchModel = _userEventMatchRepository.CreateAll()
                .Find(item => item.EventId == eventMatch.ID);
            if (userEventMatchModel == null)
                return null;

            // EventLeagueIdが確定しているかどうか
            if (userEventMatchModel.HasNotBattled)
            {
                var userRankMatch = _rankMatchService.CurrentUserRankMatch(nowTime);
                var eventLeagueModel = _CurrentEventLeague(nowTime, userRankMatch);
                userEventMatchModel.UpdateEventLeagueId(
                    eventLeagueModel.ID, userRankMatch
                );
            }

            var rewardList = GetRewardList(userEventMatchModel);
            return new UserEventMatch(userEventMatchModel, rewardList);
        }

        /// <summary>
        /// Builds an unsaved record for the current league, with id 0, every counter at 0, the
        /// player's rank and no opponents. The league comes from _CurrentEventLeague, so a player
        /// who has already battled gets their stored league back.
        /// </summary>
        public UserEventMatchModel CreateUserEventMatchModel(
            DateTime now, UserRankMatchModel userRankMatch
        )
        {
            var eventLeagueModel = _CurrentEventLeague(now, userRankMatch);
            return new UserEventMatchModel(
                0, // 後でサーバーから返却される
                eventLeagueModel.EventID,
                eventLeagueModel.ID,
                0,
                0,
                0,
                0,
                0,
                0,
                0,
                userRankMatch.Rank, // これをランクマッチにも入れる
                new uint[] { }
            );
        }

        public UserEventMatchModel GetUserEventMatchByEventLeagueId(uint eventLeagueId)
        {
            return _userEventMatchRepository.CreateAll()
                .Find(item => item.EventLeagueId == eventLeagueId);
        }

        public void Store(UserEventMatchModel userEventMatch, IStorableDaoTransaction tx)
        {
            _userEventMatchRepository.Store(userEventMatch, tx);
        }

        /// <summary>
        /// Returns null when no event is current. A record that has battled keeps its stored
        /// league. Otherwise the first open league whose RequireRankIDs contains the player's rank
        /// is used, or null if no league matches.
        /// </summary>
        private EventLeagueModel _CurrentEventLeague(
            DateTime now, UserRankMatchModel userRankMatch
        )
        {
            var eventMatch = CurrentEventMatch(now);
            if (eventMatch == null)
                return null;

            // 既存のuserEventMatchがある場合
            // BIG_TO_SMALLでも
            // 1001位から800位まで下がる可能性があるのに
            // 800位であることが変わらないという状況がありえるので
            // indexではなく、idで比較する
            var userEventMatch = _userEventMatchRepository.CreateAll()
                .Find(item => item.EventId == eventMatch.ID);

            if (userEventMatch != null && !userEventMatch.HasNotBattled)
                return _eventLeagueRepository.CreateById(userEventMatch.EventLeagueId);

            return _eventLeagueRepository.CreateAll()
                .Where(e => e.IsOpen(now, AdditionalMinutes))
                .Where(item => item.RequireRankIDs.Contains(userRankMatch.Rank))
                .FirstOrDefault();
        }

        public EventLeagueModel GetEventLeagueModel(uint id)
        {
            return _eventLeagueRepository.CreateById(id);
        }

        public EventMatchModel GetEventMatchModel(uint id)
        {
            return _eventMatchRepository.CreateById(id);
        }

        /// <summary>
        /// The current event is the one that owns the first league open with the cached extension.
        /// When several leagues are open, which event is returned depends on repository order.
        /// </summary>
        public EventMatchModel CurrentEventMatch(DateTime now, double additionalMinutes = 0)
        {
            // 複数同時刻にオープンすることがあったらまずい
            var eventLeagues = _eventLeagueRepository.CreateAll()
                .Where(e => e.IsOpen(now, AdditionalMinutes))
                .ToList();

            if (eventLeagues.Count() == 0)
                return null;

            return _eventMatchRepository.CreateById(eventLeagues[0].EventID);
        }

        /// <summary>
        /// Does the same lookup as CurrentEventMatch but passes 0 to IsOpen instead of the cached
        /// extension.
        /// </summary>
        public EventMatchModel CurrentOpenedEventMatch(DateTime now)
        {
            var eventLeagues = _eventLeagueRepository.CreateAll()
                .Where(e => e.IsOpen(now, 0D))
                .ToList();

            if (eventLeagues.Count() == 0)
                return null;

            return _eventMatchRepository.CreateById(eventLeagues[0].EventID);
        }

        /// <summary>
        /// Returns the first league open with an extension of 0, or null when none is open.
        /// </summary>
        public EventLeagueModel OpenedEventLeague(DateTime now)
        {
            var eventLeagues = _eventLeagueRepository.CreateAll()
                .Where(e => e.IsOpen(now, 0D))
                .ToList();

            if (eventLeagues.Count() == 0)
                return null;

            return eventLeagues.First();
        }

        /// <summary>
        /// Keeps the player's records that have a final order and no claimed reward, and whose
        /// league is not expired and can claim rewards at now with offsetMinutes. It returns each
        /// such record's league, so two records in one league give that league twice.
        /// </summary>
        public List<EventLeagueModel> GetNeedDisplayResults(
            DateTime now, double offsetMinutes
        )
        {
            return _userEventMatchRepository
                .CreateAll()
                .Where(item =>
                {
                    if (item.HasGotReward() || item.FinalRankOrder == 0)
                        return false;
                    var eventLeagueModel = _eventLeagueRepository
                        .CreateById(item.EventLeagueId);
                    if (eventLeagueModel.IsExpired())
                        return false;

                    return eventLeagueModel.CanClaimRewards(now, offsetMinutes);
                })
                .Select(item => _eventLeagueRepository.CreateById(item.EventLeagueId))
                .ToList();
        }

        /// <summary>
        /// Looks up the record's league in master data and uses that league's id for the reward
        /// lookup.
        /// </summary>
        public List<EventRankingReward> GetRewardList(
            UserEventMatchModel userEventMatch
        )
        {
            var eventLeague = GetEventLeagueModel(userEventMatch.EventLeagueId);
            return GetRewardListByEventLeagueId(eventLeague.ID);
        }

        /// <summary>
        /// Takes every reward row whose EventId equals the given league id and converts them in
        /// repository order. An id with no rows gives an empty list.
        /// </summary>
        public List<EventRankingReward> GetRewardListByEventLeagueId (uint eventLeagueId){
            var eventRewards = _eventRewardRepository.CreateAll()
                .FindAll((obj) => obj.EventId == eventLeagueId);

            var items = eventRewards.Select(item => ParseEventRewardModel(item));

            return items.ToList();

        }


        /// <summary>
        /// Reads the numbered slots ItemType1 to ItemType6, Num1 to Num6 and Id1 to Id6 by
        /// reflection, so the model must expose all of them as uint or this throws. A slot with
        /// type 0 or count 0 is skipped. For example, slots with types 5, 0, 3 and counts 2, 4, 0
        /// yield only the first item.
        /// </summary>
        public EventRankingReward ParseEventRewardModel(EventRewardModel item)
        {
            var cards = _MakeCardInfo(item);
            var itemList = new List<RewardItemModel>();
            var t = item.GetType();
            for (var i = 1; i < 7; ++i)
            {
                var itemTypeProp = t.GetProperty("ItemType" + i);
                var itemType = (uint)itemTypeProp.GetValue(item, null);

                var numProp = t.GetProperty("Num" + i);
                var num = (uint)numProp.GetValue(item, null);

                var itemIdProperty = t.GetProperty("Id" + i);
                var itemId = (uint)itemIdProperty.GetValue(item, null);

                if (itemType == 0 || num == 0) continue;

                itemList.Add(
                    new RewardItemModel(itemType, num, itemId)
                );
            }
            return new EventRankingReward(
                    item.ID,
                    (int)item.MinOrder,
                    (int)item.MaxOrder,
                    cards,
                    itemList
                );
        }

        /// <summary>
        /// An empty string gives no cards. Otherwise the result has one entry per comma-separated
        /// piece, and a piece that is not a number leaves null in its place, so "12,,7" gives three
        /// entries with the middle one null. A number too large for uint raises OverflowException,
        /// which is not caught here.
        /// </summary>
        private static CardInfo[] _MakeCardInfo(EventRewardModel item)
        {
            if (item.CardIdList == string.Empty)
                return new CardInfo[] { };

            var cardStrIds = item.CardIdList.Split(',');

            var cards = new CardInfo[cardStrIds.Length];
            var index = 0;
            foreach (string cardId in cardStrIds)
            {
                try
                {
                    cards[index] = CardInfo.Create(Convert.ToUInt32(cardId));
                }
                catch (FormatException)
                {
                    cards[index] = null;
                }
                ++index;
            }

            return cards;
        }

        /// <summary>
        /// Finds the first tier that contains currentOrder and returns the tier listed just before
        /// it. With tiers 1-1, 2-10 and 11-100, order 5 stops at index 1 and returns 1-1. Order 1
        /// stops at index 0 and returns null. Order 500 matches nothing, so the index reaches Count
        /// and the last tier, 11-100, is returned. An empty list also returns null.
        /// </summary>
        public EventRankingReward GetNextRewardOrder(
            UserEventMatchModel userEventMatch, uint currentOrder
        )
        {
            var rewards = GetRewardList(userEventMatch);
            MANA_ASSERT.IsNotNull(rewards, "");
            int index = 0;
            foreach (var reward in rewards)
            {
                if (reward.MinOrder <= currentOrder && currentOrder <= reward.MaxOrder)
                    break;

                ++index;
            }

            if (index == 0)
                return null;
            if (index == rewards.Count)
                return rewards[rewards.Count - 1];
            else
                return rewards[index - 1];
        }

        /// <summary>
        /// Returns the tier that contains FinalRankOrder, or the last tier when none does. With no
        /// tiers at all, Last throws InvalidOperationException.
        /// </summary>
        public EventRankingReward GetReward(UserEventMatchModel userEventMatch)
        {
            var rewards = GetRewardList(userEventMatch);
            MANA_ASSERT.IsNotNull(rewards, "");

            return rewards.Find(a =>
                a.MinOrder <= userEventMatch.FinalRankOrder &&
                userEventMatch.FinalRankOrder <= a.MaxOrder
            ) ?? rewards.Last();
        }

        /// <summary>
        /// Keeps records whose league is past and which have a final order, sorts them newest
        /// league end first, and wraps each one with its event, league and rank. The reward list is
        /// left empty. The RankData carries only the final order and points, with 0 and an empty
        /// name in its other fields.
        /// </summary>
        public List<UserPastRanking> CreatePastRankingList(DateTime now)
        {
            // 開催日時の新しい順で並んでいないランキングデータがあるかもしれないので、
            // ソートする
            var userEventMatchList = _userEventMatchRepository.CreateAll();
            var pastRankingList = userEventMatchList
                .Where(userEventMatch =>
                {
                    var eventLeagueModel =
                        _eventLeagueRepository.CreateById(userEventMatch.EventLeagueId);
                    return eventLeagueModel.IsPast(now) && (userEventMatch.FinalRankOrder != 0);
                })
                .OrderByDescending(userEventMatch =>
                {
                    var eventLeagueModel =
                        _eventLeagueRepository.CreateById(userEventMatch.EventLeagueId);
                    // The end time is parsed with this exact format so the records sort by date.
                    return DateTimeUtil.ParseDate(
                        eventLeagueModel.EndTime, "yyyy/MM/dd HH:mm:ss"
                    );
                })
                .Select(userEventMatch =>
                {
                    var eventLeagueModel =
                        _eventLeagueRepository.CreateById(userEventMatch.EventLeagueId);
                    var rank = _rankMatchService.FindRank(userEventMatch.RankId);
                    var eventMatch = _eventMatchRepository.CreateById(eventLeagueModel.EventID);
                    var rewardList = new List<EventRankingReward> ();
                    var dummyRankData = new RankData(0, "", (int)userEventMatch.FinalRankOrder, (int)userEventMatch.Point);
                    var pastRanking = new UserPastRanking(
                        new UserEventMatch(userEventMatch, rewardList),
                        dummyRankData,
                        eventMatch,
                        eventLeagueModel,
                        rank
                    );
                    return pastRanking;
                })
                .ToList();

            return pastRankingList;
        }

        /// <summary>
        /// A result may be sent only if all of these hold: the player has a current record at
        /// cachedTime; when checking is asked for, its win and loss counts still equal the counts
        /// at match start; and its league is still open at nowTime with the cached extension. For
        /// example, a match started at 3 wins and 1 loss returns false if the record now shows 0
        /// and 0.
        /// </summary>
        public bool CanSendResult(DateTime cachedTime, DateTime nowTime, int startingWinNum, int startingLoseNum, bool shouldCheckWinLoseNum)
        {
            // 開始時刻
            var userEventMatch = GetCurrentUserEventMatch(cachedTime);
            if (userEventMatch == null)
                return false;

            if (shouldCheckWinLoseNum) {
                // データ消去の操作をしていたら、今回の試合は無効(保存できない)とし、
                // ユーザーをセーブデータが読み込まれていないタイトル画面に戻します
                if (userEventMatch.WinNum != startingWinNum || userEventMatch.LoseNum != startingLoseNum)
                    return false;
            }

            var eventLeagueModel = GetEventLeagueModel(userEventMatch.GetModel().EventLeagueId);
            if (eventLeagueModel == null)
                return false;

            if (!eventLeagueModel.IsOpen(nowTime, AdditionalMinutes))
                return false;

            return true;
        }

        /// <summary>
        /// Appends the opponent and keeps only the newest limit ids by dropping from the front.
        /// With limit 3, [a, b, c] plus d gives [b, c, d]. With limit 0 the list ends up empty.
        /// </summary>
        public void AddOpponentUserId(uint opponentUserId, UserEventMatchModel userEventMatchModel)
        {
            var userIdList = userEventMatchModel.OpponentUserIds.ToList();
            userIdList.Add(opponentUserId);

            var limit = _variousRepository.UintValue("EVENT_MATCH_EXCLUDED_MATCHED_USER_NUM");

            if (userIdList.Count > limit)
            {
                userIdList.RemoveRange(0, userIdList.Count - (int)limit);
            }

            userEventMatchModel.UpdateOpponentUserIds(userIdList.ToArray());
        }

        /// <summary>
        /// Changes the record in place and stores nothing; saving is left to the caller through
        /// Store.
        /// </summary>
        public Result ProcessWinLose(bool isWin, UserEventMatchModel userEventMatchModel)
        {
            var eventMatch = _eventMatchRepository.CreateById(userEventMatchModel.EventId);

            // In a POINT event, a win adds 1, or 2 when bonus stars are enabled and
            // ContinuousWinNum is above 0 as read before any change made here. A loss subtracts 1.
            // Every other type hands the result to Win or Lose and reports 1 or 0 win points with
            // no bonus.
            if (eventMatch.EventMatchType == EventMatchType.POINT)
            {// 現在の仕様では発生しない
                if (isWin)
                {
                    var enabledBonusStar = eventMatch.EnabledBonusStar;
                    if (enabledBonusStar && userEventMatchModel.ContinuousWinNum > 0)
                    {
                        userEventMatchModel.AddPoint(BASIC_WIN_POINT + NUM_BONUS_POINT);
                        return new Result(BASIC_WIN_POINT, NUM_BONUS_POINT);
                    }
                    else
                    {
                        userEventMatchModel.AddPoint(BASIC_WIN_POINT);
                        return new Result(BASIC_WIN_POINT, 0);
                    }
                }
                else
                {
                    userEventMatchModel.AddPoint(-BASIC_WIN_POINT);
                    return new Result(0, 0);
                }
            }
            else
            {// gametype:NORMAL
                if (isWin)
                {
                    userEventMatchModel.Win(eventMatch.EventMatchType);
                    return new Result(BASIC_WIN_POINT, 0);
                }
                else
                {
                    userEventMatchModel.Lose(eventMatch.EventMatchType);
                    return new Result(0, 0);
                }
            }
        }
    }
}
