using Mana.Model.Card;
using MIDEFEN.Repository;

namespace Mana.Service.Deck.Logic
{
    /// <summary>
    /// カードを購入するビジネスロジッククラス
    /// </summary>
    public class BuyCardService
    {
        /// <summary>
        /// カード情報
        /// </summary>
        private CardInfo _cardInfo;

        /// <summary>
        /// ユーザー情報管理サービス
        /// </summary>
        private UserProfileService _userProfileService;

        /// <summary>
        /// カードの所持情報管理サービス
        /// </summary>
        private CardPossessionService _cardPossessionService;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cardInfo"></param>
        /// <param name="userProfileService"></param>
        /// <param name="cardPossessionService"></param>
        public BuyCardService(CardInfo cardInfo, UserProfileService userProfileService, CardPossessionService cardPossessionService)
        {
            _cardInfo = cardInfo;
            _userProfileService = userProfileService;
            _cardPossessionService = cardPossessionService;
        }

        /// <summary>
        /// カード購入を実行
        /// </summary>
        public void Execute(IStorableDaoTransaction tx)
        {
            // ビジネスロジック
            // カード購入
            _userProfileService.RemoveDust(_cardInfo.DustNumForBuy, tx);
            // Dust is removed before the card is given, and both happen in the same transaction.
            // Exactly one copy is granted per purchase.
            _cardPossessionService.GiveCard(_cardInfo.ID, 1, tx);
        }
    }
}
