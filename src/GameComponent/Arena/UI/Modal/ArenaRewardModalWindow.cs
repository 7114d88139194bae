/*
 * Drives a modal window with two content tabs: tab 0 shows the win-count reward container and tab
 * 1 the card odds container, each hiding the other. Initialize wires every tab's click to the
 * shared tab handler, and Show always reopens on tab 0. InitializeParameters passes the reward
 * models to the reward container and a card list reduced to one card per status id to the odds
 * container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Arena.UI.Modal.ArenaRewardModal;
using Mana.GameComponent.Common.UI;
using Mana.Model.Card;
using Mana.Model.MasterData;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Modal
{
    public class ArenaRewardModalWindow : ModalWindow
    {
        // 共通設定
        //---------------------------------
        [SerializeField]
        private List<ArenaRewardContentsTab> _arenaRewardContentsTabList;

        [SerializeField]
        private WinNumRewardContainer _winNumRewardContainer;

        [SerializeField]
        private CardOddsListContainer _cardOddsListContainer;
        //---------------------------------


        // 遷移時に渡されたデータ
        //---------------------
        private List<CardInfo> _cardInfoList;
        private List<ArenaRewardModel> _arenaRewardModelList;
        //---------------------


        public override void Initialize()
        {
            base.Initialize();

            // コンテンツ共通タブの初期化処理
            for (int i = 0; i < _arenaRewardContentsTabList.Count; i++)
            {
                // クリック時のイベント処理設定
                int tabIndex = i;
                ArenaRewardContentsTab tab = _arenaRewardContentsTabList[tabIndex];
                tab.onTabClick += () => _OnContentsTabClicked(tabIndex);
                tab.UpdateView();
            }
        }

        public override void Show()
        {
            base.Show();
            _OnContentsTabClicked(0);
        }

        public void InitializeParameters(List<CardInfo> cardInfoList, List<ArenaRewardModel> arenaRewardModelList)
        {
            _cardInfoList = cardInfoList;
            _arenaRewardModelList = arenaRewardModelList;

            // 獲得条件コンテナ初期化
            _winNumRewardContainer.Initialize(arenaRewardModelList);

            // 抽選対象になるカード生成
            List<CardInfo> allCardInfoList = _cardInfoList.GroupBy(cardInfo => cardInfo.CardStatusId).Select(g => g.First()).ToList();
            _cardOddsListContainer.Initialize(allCardInfoList);
        }

        private void _OnContentsTabClicked(int index)
        {
            _arenaRewardContentsTabList[index].IsOn = true;

            switch (index) {
                case 0:
                    // 獲得条件コンテナ表示
                    _winNumRewardContainer.Show();
                    _cardOddsListContainer.Hide();
                    break;
                case 1:
                    // 所持カードコンテナ表示
                    _cardOddsListContainer.Show();
                    _winNumRewardContainer.Hide();
                    break;
                // Any tab index other than 0 or 1 throws here when clicked, so adding a tab needs
                // a matching case.
                default:
                    throw new NotImplementedException(
                        $"indexに対応するコンテナが存在しません index:{index}"
                    );
            }
        }
    }
}
