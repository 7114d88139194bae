/*
 * Deck selection footer: Show stores the stage, world and episode being shown. The back and
 * deck-edit buttons report those stored models through events, so listeners know which stage the
 * player left from.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Model.Story;

namespace Mana.GameComponent.Story.UI.DeckSelect
{
    /// <summary>
    /// デッキ選択画面.
    /// </summary>
    public class StoryDeckSelectFooter : GameBehaviour
    {
        // 画面閉じるボタンがクリックされた通知
        public event Action<StoryWorld, StoryEpisode> onBackClicked = delegate {};
        // デッキ編集ボタンがクリックされた通知
        public event Action<StoryStage, StoryWorld, StoryEpisode> onDeckEditClicked = delegate {};

        // 表示モデルをフィールドで持っておく（ボタン押下時に表示しているモデルが必要になるため）
        StoryEpisode _episode;
        StoryWorld _world;
        StoryStage _stage;

        #region Public Functions

        public void Initialize()
        {
        }

        /// <summary>
        /// All three models are overwritten on each call; until the first Show they are null, and
        /// the buttons would report nulls.
        /// </summary>
        public void Show(StoryStage stage, StoryWorld world, StoryEpisode episode)
        {
            _episode = episode;
            _world = world;
            _stage = stage;
            CachedGameObject.SetActive(true);
        }

        public void Hide()
        {
            CachedGameObject.SetActive(false);
        }

        /// <summary>
        /// 戻るボタンが押された際の処理.
        /// </summary>
        public void ClickBackButton()
        {
            // 現在の表示モデルを通知する.
            onBackClicked(_world, _episode);
        }

        public void ClickDeckEditButton()
        {
            // The deck-edit event also carries the stage, which the back event omits.
            onDeckEditClicked(_stage, _world, _episode);
        }

        #endregion

    }
}
