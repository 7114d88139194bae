/*
 * Turns a list of reward requests into concrete reward models, all with route Arena. The
 * constructor sorts the given cards into equal-weight lottery lists keyed by rarity and by golden
 * or normal, for four rarities. Lot passes each request through _Lot, which builds fixed rewards
 * directly and draws random cards from those lists once per requested copy. A request that yields
 * no reward makes Lot throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Repository.MasterData;
using MIDEFEN.Domain.Collections.Generic;
using MIDEFEN.Domain.Collections.Generic.Lot;

namespace Mana.Model.Reward
{
    public class RewardListLottery
    {
        private enum CardLotType
        {
            Normal,
            Golden,
        }

        /// <summary>
        /// Maps rarity to a Normal and a Golden lottery list; all four rarities exist even when no
        /// card fills them.
        /// </summary>
        private List<RewardArg> _rewardArgList;
        private Dictionary<uint, Dictionary<CardLotType, LottableList<CardInfo, RelativeLot>>> _rarityToCardLottableListMap = new Dictionary<uint, Dictionary<CardLotType, LottableList<CardInfo, RelativeLot>>>();
        private static readonly float _DEFAULT_WEIGHT = 1000.0f; // カードの当選重みは等確率で良いため、同じ値を設定する

        public RewardListLottery(List<RewardArg> rewardArgList, List<CardInfo> cardInfoList)
        {
            _rewardArgList = rewardArgList;
            _InitializeRandomCardLottery(cardInfoList);
        }

        /* システム上、カードが必ず出て欲しい時に.
         * RewardTypeをRandomCard*からCardにして、idとlevel指定して、Rewardに加えます.
         * GachaServiceと違い、以下のは実装されていません.
         * BonusCard、さぶレア(Normalを5枚)、さぶゴールデン(Goldenを5枚)
        */
        private void _InitializeRandomCardLottery(List<CardInfo> cardInfoList)
        {
            // The maps must exist before cards are added; a card whose rarity is not one of these
            // four makes the dictionary lookup below throw KeyNotFoundException.
            _InitializeCardLottableListMap(Config.Card.Rarity.COMMON);
            _InitializeCardLottableListMap(Config.Card.Rarity.RARE);
            _InitializeCardLottableListMap(Config.Card.Rarity.EPIC);
            _InitializeCardLottableListMap(Config.Card.Rarity.LEGENDARY);
            cardInfoList.ForEach(cardInfo =>
            {
                var rarity = cardInfo.Rarity;
                var lotType = cardInfo.IsGolden ? CardLotType.Golden : CardLotType.Normal;
                var lot = _rarityToCardLottableListMap[rarity][lotType];
                lot.Add(cardInfo, _DEFAULT_WEIGHT);
            });
        }

        private void _InitializeCardLottableListMap(uint rarity)
        {
            _rarityToCardLottableListMap[rarity] = new Dictionary<CardLotType, LottableList<CardInfo, RelativeLot>>();
            _rarityToCardLottableListMap[rarity][CardLotType.Normal] = new LottableList<CardInfo, RelativeLot>();
            _rarityToCardLottableListMap[rarity][CardLotType.Golden] = new LottableList<CardInfo, RelativeLot>();
        }

        /// <summary>
        /// 抽選を行います。カード抽選の場合はインスタンス内でキャッシュされます。
        /// </summary>
        /// <returns>抽選された報酬のリスト</returns>
        public List<RewardModel> Lot()
        {
            // Each request can expand into several rewards; SelectMany flattens them in request
            // order, and ToList runs every draw at once.
            return _rewardArgList.SelectMany(rewardArg =>
            {
                var rewardModelList = _Lot(rewardArg);

                // The list is empty for a type the switch does not handle, for Gem, and for a Card
                // or random-card request whose num is 0 or less.
                if (rewardModelList.Count == 0)
                {
                    throw new NotImplementedException(string.Format("未対応の報酬です Type:{0}, ID:{1}, Num:{2}", rewardArg.type, rewardArg.id, rewardArg.num));
                }

                return rewardModelList;
            }).ToList();
        }

        /// <summary>
        /// Virtual so a subclass can handle more types; callers going through Lot still require a
        /// non-empty result.
        /// </summary>
        protected virtual List<RewardModel> _Lot(RewardArg rewardArg)
        {
            List<RewardModel> rewardModelList = new List<RewardModel>();

            switch (rewardArg.type)
            {
                case RewardType.Card:
                {
                    uint cardID = rewardArg.id;
                    // A Card request yields num separate one-copy rewards, whereas Dust, Coin,
                    // ArenaChip and Ticket put the whole num into a single reward.
                    for (var i = 0; i < rewardArg.num; i++)
                    {
                        rewardModelList.Add(RewardModel.CreateCardReward(cardID, RewardRouteType.Arena, 1));
                    }
                }
                    break;
                case RewardType.Dust:
                    rewardModelList.Add(RewardModel.CreateDustReward(rewardArg.num, RewardRouteType.Arena));
                    break;
                case RewardType.Coin:
                    rewardModelList.Add(RewardModel.CreateCoinReward(rewardArg.num, RewardRouteType.Arena));
                    break;
                case RewardType.ArenaChip:
                    rewardModelList.Add(RewardModel.CreateArenaChipReward(rewardArg.num, RewardRouteType.Arena));
                    break;
                case RewardType.Ticket:
                    uint ticketID = rewardArg.id;
                    rewardModelList.Add(RewardModel.CreateTicketReward(ticketID, RewardRouteType.Arena, rewardArg.num));
                    break;
                case RewardType.Gem:
                    // Gem adds nothing, so its list stays empty.
                    MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "無料ジェムは付与することができません");
                    break;
                case RewardType.Guardian:
                    uint guardianID = rewardArg.id;
                    // Guardian and Title ignore num and always add exactly one reward.
                    rewardModelList.Add(RewardModel.CreateGuardianReward(guardianID, RewardRouteType.Arena));
                    break;
                case RewardType.Title:
                    uint titleID = rewardArg.id;
                    rewardModelList.Add(RewardModel.CreateTitleReward(titleID, RewardRouteType.Arena));
                    break;
                case RewardType.RandomCardCommon:
                    _AddRandomCardReward(rewardModelList, Config.Card.Rarity.COMMON, false, rewardArg.num);
                    break;
                case RewardType.RandomCardRare:
                    _AddRandomCardReward(rewardModelList, Config.Card.Rarity.RARE, false, rewardArg.num);
                    break;
                case RewardType.RandomCardEpic:
                    _AddRandomCardReward(rewardModelList, Config.Card.Rarity.EPIC, false, rewardArg.num);
                    break;
                case RewardType.RandomCardLegendary:
                    _AddRandomCardReward(rewardModelList, Config.Card.Rarity.LEGENDARY, false, rewardArg.num);
                    break;
                case RewardType.RandomGoldenCardCommon:
                    _AddRandomCardReward(rewardModelList, Config.Card.Rarity.COMMON, true, rewardArg.num);
                    break;
                case RewardType.RandomGoldenCardRare:
                    _AddRandomCardReward(rewardModelList, Config.Card.Rarity.RARE, true, rewardArg.num);
                    break;
                case RewardType.RandomGoldenCardEpic:
                    _AddRandomCardReward(rewardModelList, Config.Card.Rarity.EPIC, true, rewardArg.num);
                    break;
                case RewardType.RandomGoldenCardLegendary:
                    _AddRandomCardReward(rewardModelList, Config.Card.Rarity.LEGENDARY, true, rewardArg.num);
                    break;
            }

            return rewardModelList;
        }

        private void _AddRandomCardReward(List<RewardModel> rewardModelList, uint rarity, bool isGolden, int rewardNum)
        {
            // One draw per copy: num 3 for RandomCardRare gives three separate one-card rewards.
            for (int i = 0; i < rewardNum; i++)
            {
                var cardInfo = _LotCardInfo(rarity, isGolden);
                rewardModelList.Add(RewardModel.CreateCardReward(cardInfo.ID, RewardRouteType.Arena, 1));
            }
        }

        private CardInfo _LotCardInfo(uint rarity, bool isGolden)
        {
            var lotType = isGolden ? CardLotType.Golden : CardLotType.Normal;
            // The lists are built once in the constructor and reused across draws and across Lot
            // calls.
            var lot = _rarityToCardLottableListMap[rarity][lotType];
            CardInfo cardInfo = lot.Lot();
            return cardInfo;
        }
    }
}
