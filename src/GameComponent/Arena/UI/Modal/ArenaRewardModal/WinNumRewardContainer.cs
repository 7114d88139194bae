/*
 * Groups arena reward models by the win count they require and builds one reward table per
 * distinct win count, in ascending order, under a shared parent; each table receives every model
 * for its win count. Show and Hide toggle the whole container's active state, and Show also resets
 * the scrollbar position each time it runs. Two small read-only holders used by the tables sit
 * alongside: a named item with a count, and a reward that pairs a fixed item list and a random
 * item list with the probability of the random list.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Model.MasterData;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Modal.ArenaRewardModal
{
    public class WinNumRewardContainer : GameBehaviour
    {
        // 共通設定
        //---------------------------------
        [SerializeField]
        private Transform _winNumRewardListTableParentTransform;

        [SerializeField]
        private GameObject _winNumRewardListTablePrefab;

        [SerializeField]
        private Scrollbar _scrollBar;
        //---------------------------------

        // 遷移時に渡されたデータ
        //---------------------
        private List<ArenaRewardModel> _arenaRewardModelList;
        //---------------------

        // 内部データ
        //----------------------------------
        private List<WinNumRewardListTable> _winNumRewardListTableList;
        //----------------------------------


        // Methods
        public void Initialize(List<ArenaRewardModel> allArenaRewardModelList)
        {
            // A fresh list is started on each call; tables spawned by an earlier call are not
            // removed here and stay under the parent.
            _winNumRewardListTableList = new List<WinNumRewardListTable>();
            // 抽選報酬獲得条件
            _arenaRewardModelList = allArenaRewardModelList;

            // 获胜场次对应的模型列表生成
            Dictionary<int, List<ArenaRewardModel>> winCountToModelListMap = _arenaRewardModelList.Select(model => model.WinCount).Distinct()
                .ToDictionary(winCount => winCount, winCount => new List<ArenaRewardModel>());
            
            // 指定勝利数に対応するリストに追加
            _arenaRewardModelList.ForEach(model => winCountToModelListMap[model.WinCount].Add(model));

            // 各獲得条件のリスト作成
            winCountToModelListMap.Keys.OrderBy(winCount => winCount).ToList().ForEach(winCount =>
            {
                // 勝利数に対応するリスト取得
                List<ArenaRewardModel> arenaRewardModelList = winCountToModelListMap[winCount];
                
                // Table 生成
                var winNumRewardListTable = CommonUITools.SpawnPrefab<WinNumRewardListTable>(
                    prefab: _winNumRewardListTablePrefab,
                    spawnParent: _winNumRewardListTableParentTransform,
                    worldPositionStays: true
                );
                
                // 初期化
                winNumRewardListTable.Initialize(arenaRewardModelList);

                _winNumRewardListTableList.Add(winNumRewardListTable);
            });
        }

        public void Show()
        {
            CachedGameObject.SetActive(true);
            // Table 見え方下端に固定
            _scrollBar.value = 1.0f;
        }

        public void Hide()
        {
            CachedGameObject.SetActive(false);
        }
    }

    public class WinNumRewardItem
    {
        public readonly string name;
        public readonly int num;

        public WinNumRewardItem(string name, int num)
        {
            this.name = name;
            this.num = num;
        }
    }

    public class WinNumReward
    {
        public readonly List<WinNumRewardItem> fixedWinNumRewardItemList;
        public readonly List<WinNumRewardItem> randomWinNumRewardItemList;
        public readonly double probabilityForRandom;

        public WinNumReward(List<WinNumRewardItem> fixedWinNumRewardItemList, List<WinNumRewardItem> randomWinNumRewardItemList, double probabilityForRandom)
        {
            this.fixedWinNumRewardItemList = fixedWinNumRewardItemList;
            this.randomWinNumRewardItemList = randomWinNumRewardItemList;
            this.probabilityForRandom = probabilityForRandom;
        }
    }
}
