/*
 * Top bar of the story screen: Show records the current display state, activates the bar and then
 * refreshes it. The refresh picks a ticker message key and a localized title and title-ruby text
 * for that state. Initialize has an empty body, so Show is the step that sets content.
 */
using UnityEngine;
using Mana.GameComponent.Common.UI;
using Mana.Framework.GameComponent;
using UnityEngine.UI;

namespace Mana.GameComponent.Story.UI.Common
{
    /// <summary>
    /// ストーリーモードの表示領域の上部.
    /// </summary>
    public class StoryHeaderContainer : GameBehaviour
    {
        [SerializeField]
        Ticker _ticker;  // ティッカー

        [SerializeField]
        Text _titleText;  // タイトルテキスト

        [SerializeField]
        Text _titleRubyText;  // タイトルみだしテキスト

        /// <summary>
        /// Last state passed to Show; _SyncView reads it instead of taking a parameter.
        /// </summary>
        ViewState.DisplayState _displayState;  // 表示している画面の状態を保持する

        #region Public functions

        public void Initialize()
        {
        }

        /// <summary>
        /// Calling again with a different state replaces the stored state and rewrites the ticker
        /// and both texts for it.
        /// </summary>
        public void Show(ViewState.DisplayState displayState)
        {
            _displayState = displayState;
            CachedGameObject.SetActive(true);
            _SyncView();
        }

        #endregion

        #region Private functions

        // ViewStateを見て、Viewを更新します
        void _SyncView()
        {
            // Each of the six listed states sets a ticker key and two text keys in one pattern, so
            // DeckSelect, for example, runs the COMMON_DECK_CHOICE ticker and the DECK_SELECT
            // title pair. Any other state falls to default and leaves the previous ticker and
            // texts in place.
            switch (_displayState)
            {
                case ViewState.DisplayState.NormalWorldSelect:
                    // The ticker is passed the raw key string, whereas the two titles are looked
                    // up through LocalizationManager first.
                    _ticker.Run("STORY_SCENE_TICKER_NORMAL_WORLD_LIST");
                    _titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_NORMAL_WORLD_SELECT_TITLE");
                    _titleRubyText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_NORMAL_WORLD_SELECT_TITLE_RUBY");
                    break;
                case ViewState.DisplayState.EventEpisodeSelect:
                    _ticker.Run("STORY_SCENE_TICKER_EVENT_EPISODE_LIST");
                    _titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_EVENT_EPISODE_SELECT_TITLE");
                    _titleRubyText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_EVENT_EPISODE_SELECT_TITLE_RUBY");
                    break;
                case ViewState.DisplayState.EventWorldSelect:
                    _ticker.Run("STORY_SCENE_TICKER_EVENT_WORLD_LIST");
                    _titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_EVENT_WORLD_SELECT_TITLE");
                    _titleRubyText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_EVENT_WORLD_SELECT_TITLE_RUBY");
                    break;
                // Normal and event stage selection use the STAGE_SELECT and EVENT_SELECT title
                // keys, distinct from the event episode and event world list keys above.
                case ViewState.DisplayState.NormalStageSelect:
                    _ticker.Run("STORY_SCENE_TICKER_STORY_STAGE_LIST");
                    _titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_STAGE_SELECT_TITLE");
                    _titleRubyText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_STAGE_SELECT_TITLE_RUBY");
                    break;
                case ViewState.DisplayState.EventStageSelect:
                    _ticker.Run("STORY_SCENE_TICKER_STORY_EVENT_LIST");
                    _titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_EVENT_SELECT_TITLE");
                    _titleRubyText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_EVENT_SELECT_TITLE_RUBY");
                    break;
                case ViewState.DisplayState.DeckSelect:
                    _ticker.Run("STORY_SCENE_TICKER_COMMON_DECK_CHOICE");
                    _titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_DECK_SELECT_TITLE");
                    _titleRubyText.text = GameSingleton<LocalizationManager>.Instance.GetText("STORY_SCENE_DECK_SELECT_TITLE_RUBY");
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
