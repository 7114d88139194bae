/*
 * Reads deck lists and card-possession data for the deck screen through the ServiceManager of the
 * DeckSceneController given to Initialize. Initialize must run first, because both Create methods
 * go through that root controller.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.Deck;
using Mana.GameComponent.Deck.UI.DeckSelect;


namespace Mana.GameComponent.Deck.Controller {
    /// <summary>
    /// デッキ情報を扱うコントローラー
    /// </summary>
    public class DeckController : GameBehaviour {
        #region private field

        private DeckSceneController _rootController;

        #endregion

        #region public method

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="rootController"></param>
        public void Initialize(DeckSceneController rootController) {
            _rootController = rootController;
        }

        /// <summary>
        /// デッキ情報のリストを作成
        /// </summary>
        /// <returns>デッキ情報のリスト</returns>
        public List<UserDeck> CreateUserDeckList() {
            // ToList builds a new list on each call, so callers can change it without touching the
            // service's sequence.
            return _rootController.ServiceManager.DeckService.CreateAllUserDeckList().ToList();
        }

        /// <summary>
        /// ユーザーのカード所持情報を作成（UserCardPossessionServiceのキャッシュを使用して高速処理）
        /// </summary>
        /// <returns>ユーザーのカード所持情報</returns>
        public UserCardPossession CreateUserCardPossession() {
            // Returns the service's result directly.
            return _rootController.ServiceManager.CardPossessionService.CreateUserCardPossession();
        }
        #endregion
    }
}
