using Mana.Model.Deck;
using MIDEFEN.Repository;

namespace Mana.Service.Deck.Logic
{
    /// <summary>
    /// デッキ削除に関連するビジネスロジッククラス
    /// </summary>
    public class DeleteDeckService
    {
        /// <summary>
        /// ユーザーデッキ
        /// </summary>
        private UserDeck _userDeck;

        /// <summary>
        /// デッキ情報管理サービス
        /// </summary>
        private DeckService _deckService;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userDeck"></param>
        /// <param name="deckService"></param>
        public DeleteDeckService(UserDeck userDeck, DeckService deckService)
        {
            _userDeck = userDeck;
            _deckService = deckService;
        }

        /// <summary>
        /// ビジネスロジックの実行
        /// </summary>
        public void Execute(IStorableDaoTransaction tx)
        {
            // Only the deck ID is passed on, so the deck's contents play no part in the removal.
            _deckService.Remove(tx, _userDeck.ID);
        }
    }
}
