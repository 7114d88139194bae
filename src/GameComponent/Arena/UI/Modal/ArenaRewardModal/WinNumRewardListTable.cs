/*
 * Fills one reward table for a single win count: a label and egg texture chosen by that win count,
 * a text list of fixed rewards, and one random-reward container per model that has random items.
 * _GetWinNumRewardList splits the models' reward arguments into those present in every model
 * (fixed) and the rest (random, per model), and attaches each model's weight as a share of the
 * total. Item names come from _GetItemName, which maps each reward type to localized text or, for
 * tickets, to the gacha hall's ticket name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Model;
using Mana.Model.MasterData;
using Mana.Model.Reward;
using Mana.Repository.MasterData;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Modal.ArenaRewardModal
{
    public class WinNumRewardListTable : GameBehaviour
    {
        [SerializeField]
        private Text _winCountText;

        [SerializeField]
        private RawImage _rewardRawImage;

        [SerializeField]
        private Text _fixedRewardListText;

        [SerializeField]
        private Transform _randomRewardListContainerParentTransform;
        [SerializeField]
        private GameObject _randomRewardListContainerPrefab;
        [SerializeField]
        private GameObject _randomRewardSeparateLinePrefab;


        // 遷移時に渡されたデータ
        //---------------------
        private List<ArenaRewardModel> _arenaRewardModelList;
        //---------------------


        // Methods
        public void Initialize(List<ArenaRewardModel> arenaRewardModelList)
        {
            _arenaRewardModelList = arenaRewardModelList;

            // 獲得条件共通情報セット
            ArenaRewardModel model = arenaRewardModelList.First();

            _winCountText.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_DUEL_WIN_LOSS", model.WinCount);
            _rewardRawImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.ArenaEgg, (uint)model.WinCount);

            // 獲得条件リスト作成
            List<WinNumReward> winNumRewardList = _GetWinNumRewardList();

            // 固定アイテム生成テキスト
            if (winNumRewardList.First().fixedWinNumRewardItemList.Count > 0)
            {
                // Items are joined one per line as name, x and count with no spaces: items named A
                // and B with counts 100 and 2 give "Ax100" and "Bx2" on two lines.
                _fixedRewardListText.text = winNumRewardList.First().fixedWinNumRewardItemList
                    .Select(item => _GetFixedRewardText(item)).Aggregate((a, b) => a + "\n" + b);
            }
            else
            {
                _fixedRewardListText.text = string.Empty;
            }

            // ランダムアイテム生成
            for (int i = 0; i < winNumRewardList.Count; i++)
            {
                WinNumReward winNumReward = winNumRewardList[i];
                // A model whose rewards are all fixed produces no container and no separator.
                if (winNumReward.randomWinNumRewardItemList.Count > 0)
                {
                    // RandomRewardListContainer 生成
                    var randomRewardListContainer = CommonUITools.SpawnPrefab<RandomRewardListContainer>(
                        prefab: _randomRewardListContainerPrefab,
                        spawnParent: _randomRewardListContainerParentTransform,
                        worldPositionStays: true
                        );
                    randomRewardListContainer.Initialize(winNumReward.randomWinNumRewardItemList, winNumReward.probabilityForRandom);

                    // A separator is spawned after each container except the one for the last
                    // model.
                    if (i < winNumRewardList.Count - 1)
                    {
                        // RandomRewardSeparateLine 生成
                        CommonUITools.SpawnPrefab<RandomRewardListContainer>(
                            prefab: _randomRewardSeparateLinePrefab,
                            spawnParent: _randomRewardListContainerParentTransform,
                            worldPositionStays: true
                        );
                    }
                }
            }
        }

        public void Show()
        {
            CachedGameObject.SetActive(true);
        }

        public void Hide()
        {
            CachedGameObject.SetActive(false);
        }

        private List<WinNumReward> _GetWinNumRewardList()
        {
            // 初期化
            var fixedWinNumRewardItemList = new List<WinNumRewardItem>();
            // The set keeps each reward argument once, under RewardArg's own equality, so an
            // argument repeated across models is counted once below.
            var allUniqueRewardArgSet = new HashSet<RewardArg>();
            // 获得可能奖励全缩量生成
            _arenaRewardModelList.SelectMany(model => model.RewardArgList).ToList().ForEach(rewardArg => allUniqueRewardArgSet.Add(rewardArg));
            
            // 全奖励参考map生成
            Dictionary<RewardArg, int> rewardArgToCountMap = allUniqueRewardArgSet.ToDictionary(rewardArg => rewardArg, rewardArg => 0);
            // 每个竞技场奖励列表中的ItemInfo计数生成
            allUniqueRewardArgSet.ToList().ForEach(rewardArg =>
            {
                // The count is the number of models whose list contains the argument, not the
                // number of occurrences, so repeats within one model add only one.
                _arenaRewardModelList.ForEach(model =>
                {
                    if (model.RewardArgList.Contains(rewardArg))
                    {
                        rewardArgToCountMap[rewardArg]++;
                    }
                });
            });
            // 在所有奖励中的每个RewardArg数量与该奖励对象的竞技场数量相同的情况下，将该RewardArg存储在固定奖励中
            allUniqueRewardArgSet.ToList().Where(rewardArg => rewardArgToCountMap[rewardArg] >= _arenaRewardModelList.Count).ToList().ForEach(rewardArg =>
            {
                var item = new WinNumRewardItem(_GetItemName(rewardArg), rewardArg.num);
                // 将生成的WinNumRewardItem存储在变量中
                fixedWinNumRewardItemList.Add(item);
            });

            // 変数初期化
            var winNumRewardList = new List<WinNumReward>();
            // 全体の確率が100％になるように各報酬に重さを与える
            double allWeight = _arenaRewardModelList.Sum(model => model.Weight);
            // One WinNumReward is built per model in input order, so the list index matches the
            // model index used by the separator check in Initialize.
            _arenaRewardModelList.ForEach(model =>
            {
                // 基本報酬以外の報酬リスト作成
                var randomWinNumRewardItemList = new List<WinNumRewardItem>();
                // 固定報酬に選ばれてないrewardArg取得
                model.RewardArgList.Where(rewardArg => rewardArgToCountMap[rewardArg] < _arenaRewardModelList.Count).ToList().ForEach(rewardArg =>
                {
                    var item = new WinNumRewardItem(_GetItemName(rewardArg), rewardArg.num);
                    randomWinNumRewardItemList.Add(item);
                });

                // 報酬リストに追加
                winNumRewardList.Add(new WinNumReward(fixedWinNumRewardItemList, randomWinNumRewardItemList, model.Weight / allWeight));
            });

            return winNumRewardList;
        }

        /// <summary>
        /// Reward types without a case fall to the default and get an empty name.
        /// </summary>
        private string _GetItemName(RewardArg rewardArg)
        {
            switch (rewardArg.type)
            {
                case RewardType.ArenaChip:
                    return GameSingleton<LocalizationManager>.Instance.GetText(Config.ARENA_CHIP_TEXT_KEY);
                case RewardType.Coin:
                    return GameSingleton<LocalizationManager>.Instance.GetText(Config.COIN_TEXT_KEY);
                case RewardType.Dust:
                    return GameSingleton<LocalizationManager>.Instance.GetText(Config.DUST_TEXT_KEY);
                case RewardType.Ticket:
                    // Tickets are the only type named from master data instead of localization,
                    // looked up by the argument's id.
                    GachaHallModel gachaHallModel = GachaHallRepository.GetRepository().CreateById(rewardArg.id);
                    return gachaHallModel.TicketName;
                case RewardType.RandomCardCommon:
                    return GameSingleton<LocalizationManager>.Instance.GetText(Config.COMMON_CARD_TEXT_KEY);
                case RewardType.RandomCardRare:
                    return GameSingleton<LocalizationManager>.Instance.GetText(Config.RARE_CARD_TEXT_KEY);
                case RewardType.RandomCardEpic:
                    return GameSingleton<LocalizationManager>.Instance.GetText(Config.EPIC_CARD_TEXT_KEY);
                case RewardType.RandomCardLegendary:
                    return GameSingleton<LocalizationManager>.Instance.GetText(Config.LEGENDARY_CARD_TEXT_KEY);
                case RewardType.RandomGoldenCardCommon:
                    return GameSingleton<LocalizationManager>.Instance.GetText(Config.GOLDEN_COMMON_CARD_TEXT_KEY);
                case RewardType.RandomGoldenCardRare:
                    return GameSingleton<LocalizationManager>.Instance.GetText(Config.GOLDEN_RARE_CARD_TEXT_KEY);
                case RewardType.RandomGoldenCardEpic:
                    return GameSingleton<LocalizationManager>.Instance.GetText(Config.GOLDEN_EPIC_CARD_TEXT_KEY);
                case RewardType.RandomGoldenCardLegendary:
                    return GameSingleton<LocalizationManager>.Instance.GetText(Config.GOLDEN_LEGENDARY_CARD_TEXT_KEY);
                default:
                    return string.Empty;
            }
        }

        private string _GetFixedRewardText(WinNumRewardItem rewardItem)
        {
            return $"{rewardItem.name}x{rewardItem.num}";
        }
    }
}
