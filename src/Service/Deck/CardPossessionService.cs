/*
 * Adds and removes cards in the player's possession records and writes every change through the
 * caller's transaction. Card gains are also reported to the mission manager, which saves its
 * progress into that same transaction.
 */
using System;
using System.Collections.Generic;
using Mana.Model;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.PlayerData;
using Mana.Repository;
using Mana.Repository.PlayerData;
using MIDEFEN.Repository;
using Mana.Scene.Mission.Manager;
using Mana.Model.Mission;
using Mana.Service.Mission.MissionChecker;
using Mana.Framework.GameComponent;

namespace Mana.Service.Deck
{
    public class CardPossessionService
    {
        private IUserCardPossessionRepository _userCardPossessionRepository;
        private CardInfoRepository _cardInfoRepository;

        public CardPossessionService(IUserCardPossessionRepository userCardPossessionRepository = null)
        {
            _userCardPossessionRepository = userCardPossessionRepository ?? new UserCardPossessionRepository();
            _cardInfoRepository = new CardInfoRepository();
        }

        public void RemoveCard(List<uint> cardIdList, IStorableDaoTransaction tx)
        {
            // Counts duplicates so each card id is updated once: [3, 3, 5] becomes {3: 2, 5: 1},
            // which leads to two RemoveCard calls.
            var cardIdToNumMap = new Dictionary<uint, int>();

            cardIdList.ForEach((uint cardId) =>
            {
                // マップにキーが無い場合は0初期化する
                if (!cardIdToNumMap.ContainsKey(cardId))
                {
                    cardIdToNumMap[cardId] = 0;
                }

                cardIdToNumMap[cardId] += 1;
            });

            // プレイヤー所持情報のカードを減らす
            foreach (var pair in cardIdToNumMap)
            {
                RemoveCard(pair.Key, pair.Value, tx);
            }
        }

        public void RemoveCard(uint cardId, int num, IStorableDaoTransaction tx)
        {
            var userCardPossessionModel = _userCardPossessionRepository.CreateByCardId(cardId);

            if (userCardPossessionModel == null)
            {
                // A card with no possession record throws. Cards handled earlier in the same list
                // have already been stored into tx by then.
                throw new Exception("対象のカードを所持していません:" + cardId);
            }

            // カードを減らす
            userCardPossessionModel.RemoveCard(num);

            // ユーザー更新
            _userCardPossessionRepository.Store(userCardPossessionModel, tx);
        }

        public void GiveCard(uint cardId, int num, IStorableDaoTransaction tx)
        {
            // dbから持ってくる
            var userCardPossessionModel = _userCardPossessionRepository.CreateByCardId(cardId);
            var cardInfo = _cardInfoRepository.CreateByCardId(cardId);

            if (userCardPossessionModel == null)
            {
                // なければ作る
                userCardPossessionModel = new UserCardPossessionModel(cardId, num);
            }
            else
            {
                // カードを追加する
                userCardPossessionModel.AddCardNum(num);
            }

            // The possession snapshot is built before the Store below, so it is read before this
            // grant is stored. Mission progress is saved into the same tx ahead of the card
            // record.
            GameSingleton<MissionManager>.Instance.CheckAndProgress(
                MissionConditionType.CardGet,
                new CardGetMissionParameter(cardInfo, num, CreateUserCardPossession()));
            GameSingleton<MissionManager>.Instance.Save(tx);

            // ユーザー更新
            _userCardPossessionRepository.Store(userCardPossessionModel, tx);
        }

        #region get

        public UserCardPossession CreateUserCardPossession()
        {
            return _userCardPossessionRepository.CreateUserCardPossession();
        }
        #endregion
    }
}
