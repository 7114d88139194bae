/*
 * Gives the colosseum scene a list of all user decks by asking the root controller's deck service.
 * Initialize must be called first with the root controller; until then the stored reference is
 * null and CreateUserDeckList would throw.
 */
using System.Collections.Generic;

using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Controller;
using Mana.Model.Deck;

namespace Mana.GameComponent.Colosseum.Controller
{
    /// <summary>
    /// カラー闘技場画面のデッキコントローラ
    /// </summary>
    public class ColosseumDeckController : GameBehaviour
    {
        #region Private Fields

        // ルートコントローラ
        private ColosseumSceneController _rootController;

        #endregion

        #region Public Methods

        /// <summary>
        /// 初期化を行います
        /// </summary>
        /// <param name="rootController">ルートコントローラ</param>
        public void Initialize(ColosseumSceneController rootController)
        {
            this._rootController = rootController;
        }

        /// <summary>
        /// デッキのリストを作成する
        /// </summary>
        /// <returns>全ユーザデッキのリスト</returns>
        public List<UserDeck> CreateUserDeckList()
        {
            // Every call builds the list through the service; nothing is cached here.
            return this._rootController.ServiceManager.DeckService.CreateAllUserDeckList();
        }
        #endregion
    }
}
