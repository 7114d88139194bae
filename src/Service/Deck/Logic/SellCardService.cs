/*
 * Sells a batch of cards. It credits the summed sell dust, removes the cards from possession and
 * then trims every saved deck that now holds more copies of a card than the player owns. Finally
 * it advances and saves the sell-card mission. All writes go through the caller's transaction. The
 * possession snapshot is taken after removal, which is what lets the trim see the reduced counts.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.Mission;
using Mana.Scene.Mission.Manager;
using Mana.Service.Mission.MissionChecker;
using MIDEFEN.Repository;

namespace Mana.Service.Deck.Logic
{
    /// <summary>
    /// カードを売却するビジネスロジッククラス
    /// </summary>
    public class SellCardService
    {
        /// <summary>
        /// カード情報リスト
        /// </summary>
        private IList<CardInfo> _cardInfoList;

        /// <summary>
        /// ユーザー情報管理サービス
        /// </summary>
        private UserProfileService _userProfileService;

        /// <summary>
        /// カードの所持情報管理サービス
        /// </summary>
        private CardPossessionService _cardPossessionService;

        /// <summary>
        /// デッキ情報管理サービス
        /// </summary>
        private DeckService _deckService;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cardInfoList"></param>
        /// <param name="userProfileService"></param>
        /// <param name="cardPossessionService"></param>
        /// <param name="deckService"></param>
        public SellCardService(IList<CardInfo> cardInfoList, UserProfileService userProfileService, CardPossessionService cardPossessionService, DeckService deckService)
        {
            _cardInfoList = cardInfoList;
            _userProfileService = userProfileService;
            _cardPossessionService = cardPossessionService;
            _deckService = deckService;
        }

        /// <summary>
        /// カード売却を実行
        /// </summary>
        public void Execute(IStorableDaoTransaction tx)
        {
            // ビジネスロジック
            // カード売却
            int sellDustNum = _cardInfoList.Sum(cardInfo => cardInfo.DustNumForSell);
            // An empty card list sums to 0 dust.
            _userProfileService.GiveDust(sellDustNum, tx);
            _cardPossessionService.RemoveCard(_cardInfoList.Select(cardInfo => cardInfo.ID).ToList(), tx);

            // 所持枚数を上回ってデッキに入っているカードをデッキから除去する
            UserCardPossession userCardPossession = _cardPossessionService.CreateUserCardPossession();
            var userDeckList = _deckService.CreateAllUserDeckList();
            userDeckList.ForEach(userDeck =>
            {
                // CardIdList is copied with ToList so RemoveCardId can change the deck while the
                // loop runs.
                userDeck.CardIdList.ToList().ForEach(cardId =>
                {
                    // Excess copies: with 3 copies in the deck and 1 left in possession, num is 2
                    // and two copies are removed; a num of 0 or less leaves the deck alone.
                    int num = userDeck.GetCardNumByCardId(cardId) - userCardPossession.GetCardNumByCardId(cardId);
                    if (num > 0)
                    {
                        Enumerable.Range(0, num).ToList().ForEach(_ =>
                        {
                            userDeck.RemoveCardId(cardId);
                        });
                        // The deck is stored once per card that had excess copies, so a deck may
                        // be stored several times in one call.
                        _deckService.Store(tx, userDeck);
                    }
                });
            });

            // ミッション進捗
            GameSingleton<MissionManager>.Instance.CheckAndProgress(MissionConditionType.SellCard, new SellCardMissionParameter());

            // Mission progress is saved in the same transaction as the dust and possession
            // changes.
            GameSingleton<MissionManager>.Instance.Save(tx);
        }
    }
}
