/*
 * One row in the event episode list: SetEpisode stores the episode and refreshes the new and clear
 * badges, the banner and an optional remaining-time label. The row's button reports the stored
 * episode through onEpisodeClicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Model.Story;
using Mana.Resource;

namespace Mana.GameComponent.Story.UI.EpisodeSelect
{
    public class EventEpisodeListBase : GameBehaviour
    {
        [SerializeField]
        GameObject _newBadgeObject;  // 新規バッジ
        [SerializeField]
        GameObject _clearBadgeObject;  // クリアバッジ
        [SerializeField]
        RawImage _bannerImage;  // バナー画像

        [SerializeField]
        GameObject _eventTimeObject;  // イベントのタイム表示オブジェクト
        [SerializeField]
        Text _eventTimeText;  // イベントタイム表示のテキスト

        StoryEpisode _episode;  // データ更新用に持っておく

        public event Action<StoryEpisode> onEpisodeClicked = delegate {};

        #region Public Functions

        /// <summary>
        /// 指定のEventEpisodeに必要な情報更新を行います.
        /// </summary>
        /// <param name="episode">エピソード.</param>
        /// <param name="currentDateTime">現在時刻.</param>
        public void SetEpisode(StoryEpisode episode, DateTime currentDateTime)
        {
            // The time is taken as a parameter so every row built in one pass is measured against
            // the same moment.
            _episode = episode;
            _SyncData(currentDateTime);
        }

        #endregion

        #region Private Functions

        void _SyncData(DateTime currentDateTime)
        {
            _newBadgeObject.SetActive(_episode.IsNew);
            _clearBadgeObject.SetActive(_episode.IsComplete);

            // The banner key is the episode's image ID as a string, loaded in the localized
            // variant.
            _bannerImage.texture = ResourceManager.Instance.LoadLocalizedTexture<Texture>(ResourceManager.TextureType.EventStoryBanner, _episode.EpisodeModel.ImageId.ToString());

            // 残り時間を表示.
            _eventTimeObject.SetActive(false);
            // 有効期限が設定されている場合.
            if (!string.IsNullOrEmpty(_episode.EpisodeModel.EndDate))
            {
                // The label was switched off just before, so episodes without an EndDate show
                // none. With an EndDate, remaining time is EndDate minus the given time; an end
                // one day after now, for example, yields a one-day span.
                TimeSpan timeSpan = DateTimeUtil.ParseDate(_episode.EpisodeModel.EndDate) - currentDateTime;
                _eventTimeText.text = DateTimeUtil.MakeRestTimeString(timeSpan);

                _eventTimeObject.SetActive(true);
            }
        }

        #endregion

        #region Button Event

        public void ClickEpisodeButton()
        {
            onEpisodeClicked(_episode);
        }

        #endregion 
    }
}
