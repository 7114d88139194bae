/*
 * Bottom bar of the story screen with a single back button routed by the display state stored at
 * Show. ClickBackButton raises the back event that matches that state, passing the selected
 * episode for the two stage-select states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mana.Model.Story;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Story.UI.Common
{
    /// <summary>
    /// ストーリーモードの下の領域.
    /// </summary>
    public class StoryMainFooter : GameBehaviour
    {
        // 戻るボタンのクリック通知
        public event Action onNormalWorldSelectBackClicked = delegate {};
        public event Action onEventEpisodeSelectBackClicked = delegate {};
        public event Action onEventWorldSelectBackClicked = delegate {};
        /// <summary>
        /// Arguments are an episode ID, a list and a flag; from this footer they are always the
        /// selected episode's ID or 0, then null and true.
        /// </summary>
        public event Action<uint, List<uint>, bool> onNormalStageSelectBackClicked = delegate {};
        public event Action<StoryEpisode> onEventStageSelectBackClicked = delegate {};

        ViewState.DisplayState _displayState;  // 表示している画面の状態を保持する
        /// <summary>
        /// Holds null when Show is called without an episode.
        /// </summary>
        StoryEpisode _selectedEpisode;  // ユーザが選択したStoryEpisode

        #region Public functions

        public void Initialize()
        {
        }
        
        /// <summary>
        /// 表示を行います.
        /// </summary>
        /// <param name="displayState">現在の表示状態.</param>
        /// <param name="episode">ユーザが選択したStoryEpisode.</param>
        public void Show(ViewState.DisplayState displayState, StoryEpisode episode = null)
        {
            _displayState = displayState;
            _selectedEpisode = episode;
            CachedGameObject.SetActive(true);
        }

        public void Hide()
        {
            CachedGameObject.SetActive(false);
        }

        public void ClickBackButton()
        {
            // Deck selection and any other unlisted state hit default and raise nothing, so the
            // back button does nothing there.
            switch (_displayState)
            {
                case ViewState.DisplayState.NormalWorldSelect:
                    onNormalWorldSelectBackClicked();
                    break;
                case ViewState.DisplayState.EventEpisodeSelect:
                    onEventEpisodeSelectBackClicked();
                    break;
                case ViewState.DisplayState.EventWorldSelect:
                    onEventWorldSelectBackClicked();
                    break;
                case ViewState.DisplayState.NormalStageSelect:
                    // With no episode stored, 0 is sent as the ID instead of dereferencing null.
                    var episodeId = _selectedEpisode != null ? _selectedEpisode.EpisodeModel.ID : 0;
                    onNormalStageSelectBackClicked(episodeId, null, true);
                    break;
                case ViewState.DisplayState.EventStageSelect:
                    // This passes null if Show received no episode.
                    onEventStageSelectBackClicked(_selectedEpisode);
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
