/*
 * Fills the casual screen header for the current display state. Show stores the given state,
 * activates the header object and then syncs the view. The sync starts the ticker with that
 * state's message key and sets the title and its ruby line from localized text. Only Main and
 * DeckSelect are handled; for Init or any other value the ticker and texts are left as they were.
 */
using UnityEngine;
using UnityEngine.UI;

using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Casual.UI.Common
{
    /// <summary>
    /// カジュアルバトル画面の「ヘッダー」部分のコンテナクラス
    /// </summary>
    public class CasualHeaderContainer : GameBehaviour
    {
        #region UnityEditor参照用
        // Tickerコンポーネント
        [SerializeField]
        private Ticker _ticker;

        // タイトルのテキスト
        [SerializeField]
        private Text _titleText;

        // タイトルのルビ部分のテキスト
        [SerializeField]
        private Text _titleRubyText;
        #endregion
        
        #region Private Fields
        // 管理している状態
        private ViewState.DisplayState _displayState = new ViewState.DisplayState();
        #endregion

        #region Public Methods

        public void Initialize()
        {
        }

        /// <summary>
        /// ビューの表示
        /// </summary>
        /// <param name="displayState">状態</param>
        public void Show(ViewState.DisplayState displayState)
        {
            // _SyncView reads the stored state, so it has to be set before the sync below.
            _displayState = displayState;

            CachedGameObject.SetActive(true);
            _SyncView();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// ビューの同期
        /// </summary>
        private void _SyncView()
        {
            // Main and DeckSelect differ only in the three localization keys they use. A new
            // display state needs its own case here, or the header keeps its old text.
            switch (_displayState)
            {
                case ViewState.DisplayState.Main:
                    // Tickerの更新
                    _ticker.Run("CASUAL_SCENE_TICKER_CASUAL_LANDING");

                    // タイトル
                    _titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("CASUAL_SCENE_LANDING_TITLE");
                    _titleRubyText.text = GameSingleton<LocalizationManager>.Instance.GetText("CASUAL_SCENE_LANDING_TITLE_RUBY");
                    break;
                case ViewState.DisplayState.DeckSelect:
                    // Tickerの更新
                    _ticker.Run("CASUAL_SCENE_TICKER_COMMON_DECK_CHOICE");

                    // タイトル
                    _titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("CASUAL_SCENE_DECK_SELECT_TITLE");
                    _titleRubyText.text = GameSingleton<LocalizationManager>.Instance.GetText("CASUAL_SCENE_DECK_SELECT_TITLE_RUBY");
                    break;
            }

        }
        #endregion
    }
}
