/*
 * Models a deck recipe as the card status ids it needs and how many of each, then compares that
 * against the user's holdings to count owned cards, list missing ones and price them in dust. Card
 * ids come from status ids multiplied by 10, and dust prices come from CardInfo for those ids. The
 * dust total for the full recipe is computed once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.MasterData;

namespace Mana.Model.Deck.Recipe
{

    /**
     * 【概念】
     * 
     * - デッキレシピ
     *    - 特定のデッキのレシピを表すモデル
     *    - 「このカードを何枚使用すればこのデッキが作れる」という情報を持つ
     *    - さらに「今のクラフトポイント（自分が持っているダストの値）でこのデッキが作れるか」という情報を持つ
     * 
     */
    public class DeckRecipe
    {
        /// <summary>
        /// Maps each card status id to the number of copies the recipe needs.
        /// </summary>
        private Dictionary<uint, int> _cardStatusIdToNeedNumMap;
        private List<uint> _cardIdList;
        private int _totalDustNum;

        public DeckRecipe(DeckRecipeModel deckRecipeModel, AllianceModel allianceModel,
            GuardianModel guardianModel, List<DeckRecipeLabelModel> deckRecipeLabelModelList,
            bool hasChecked)
        {
            this.DeckRecipeModel = deckRecipeModel;
            this.AllianceModel = allianceModel;
            this.GuardianModel = guardianModel;
            this.DeckRecipeLabelModelList = deckRecipeLabelModelList;
            this.HasChecked = hasChecked;

            // Status ids [7, 7, 9] give {7: 2, 9: 1}.
            _cardStatusIdToNeedNumMap = DeckRecipeModel.CardStatusIds.GroupBy(cardStatusId => cardStatusId).ToDictionary(g => g.Key, g => g.Count());
            _cardIdList = _GetCardIdList();
            // Dust needed to buy every card in the recipe, regardless of what the user owns; the
            // value is fixed at construction.
            _totalDustNum = _cardIdList.Select(cardId => CardInfo.Create(cardId)).Sum(cardInfo => cardInfo.DustNumForBuy);
        }

        public DeckRecipeModel DeckRecipeModel { get; private set; }
        public AllianceModel AllianceModel { get; private set; }
        public GuardianModel GuardianModel { get; private set; }
        public List<DeckRecipeLabelModel> DeckRecipeLabelModelList { get; private set; }

        public List<uint> CardIdList { get { return _cardIdList; } }
        public int TotalDustNum { get { return _totalDustNum; } }

        // 非NEWヒントが既読かどうか
        public bool HasChecked { get; private set; }

        /// <summary>
        /// Counts owned cards capped at the need. For example, needing 2 of id 7 while owning 3
        /// adds 2, and needing 1 of id 9 while owning 0 adds 0, for a result of 2.
        /// </summary>
        public int GetSufficientCardNumInRecipe(UserCardPossession userCardPossession)
        {
            int sufficientCardNum = 0;

            // NOTE: _cardStatusIdToNeedNumMapに入っている各カードステータスに対して、ユーザーが所持しているカード枚数を調べてminを求める
            foreach (var kv in _cardStatusIdToNeedNumMap)
            {
                sufficientCardNum += Math.Min(userCardPossession.GetCardNumByCardStatusId(kv.Key), kv.Value);
            }

            return sufficientCardNum;
        }

        /// <summary>
        /// Each missing copy appears once, so needing 3 and owning 1 adds the id twice, while
        /// owning more than needed adds nothing.
        /// </summary>
        public List<uint> GetInsufficientCardStatusIdList(UserCardPossession userCardPossession)
        {
            List<uint> insufficientCardStatusIdList = new List<uint>();

            foreach (var kv in _cardStatusIdToNeedNumMap)
            {
                var cardStatudId = kv.Key;
                var needNum = kv.Value;

                var diff = needNum - userCardPossession.GetCardNumByCardStatusId(cardStatudId);

                // NOTE: 不足数がある場合は不足数だけ不足カードステータスIDリストに加える
                if (diff > 0)
                {
                    insufficientCardStatusIdList.AddRange(Enumerable.Repeat<uint>(cardStatudId, diff));
                }
            }

            return insufficientCardStatusIdList;
        }

        /// <summary>
        /// Prices only the missing copies, converting each status id to a card id first; when
        /// nothing is missing the sum is 0.
        /// </summary>
        public int GetInsufficientDustNum(UserCardPossession userCardPossession)
        {
            return _GetCardIdList(GetInsufficientCardStatusIdList(userCardPossession)).Select(cardId => CardInfo.Create(cardId)).Sum(cardInfo => cardInfo.DustNumForBuy);
        }

        private List<uint> _GetCardIdList()
        {
            return this._GetCardIdList(DeckRecipeModel.CardStatusIds.ToList());
        }

        private List<uint> _GetCardIdList(List<uint> cardStatusIdList)
        {
            // The card id is the status id times 10, so 123 becomes 1230. Entries keep their order
            // and their duplicates.
            return cardStatusIdList.Select(cardStatusId => cardStatusId * 10).ToList();
        }
    }
}
