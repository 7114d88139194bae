/*
 * Saves one user deck and, unless disabled at construction, reports a deck-save event to the
 * mission manager and saves mission progress, all through the caller's transaction.
 */
using Mana.Framework.GameComponent;
using Mana.Model.Deck;
using Mana.Model.Mission;
using Mana.Scene.Mission.Manager;
using Mana.Service.Mission.MissionChecker;
using MIDEFEN.Repository;

namespace Mana.Service.Deck.Logic
{
    /// <summary>
    /// デッキ保存に関連するビジネスロジッククラス
    /// </summary>
    public class SaveDeckService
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
        /// When false, Execute only stores the deck and leaves mission progress untouched; it
        /// defaults to true.
        /// </summary>
        private bool _shouldUpdateMission;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userDeck"></param>
        /// <param name="deckService"></param>
        public SaveDeckService(UserDeck userDeck, DeckService deckService, bool shouldUpdateMission = true)
        {
            _userDeck = userDeck;
            _deckService = deckService;
            _shouldUpdateMission = shouldUpdateMission;
        }

        /// <summary>
        /// ビジネスロジックの実行
        /// </summary>
        public void Execute(IStorableDaoTransaction tx)
        {
            _deckService.Store(tx, _userDeck);

            if (_shouldUpdateMission)
            {
                // ミッション進捗
                GameSingleton<MissionManager>.Instance.CheckAndProgress(MissionConditionType.DeckSave, new DeckSaveMissionParameter(_userDeck));
                // Progress is saved through the same tx as the deck, so both writes happen under
                // one transaction.
                GameSingleton<MissionManager>.Instance.Save(tx);
            }
        }
    }
}
