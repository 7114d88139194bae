/*
 * Title area for event stages: SyncHeader loads the event header image and decides whether a
 * remaining-time label applies. It stores that decision in a flag that Show reads later, so
 * SyncHeader must run before Show for the label to appear correctly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Library.Animation;
using static Mana.Model.Config;
using Mana.Model.Story;
using Mana.Resource;

namespace Mana.GameComponent.Story.UI.Common
{
    /// <summary>
    /// イベントステージの題名のエリア.
    /// </summary>
    [RequireComponent(typeof(AnimatorHandler))]
    public class EventStageEyecatch : Eyecatch
    {
        [SerializeField]
        RawImage _headerImage;

        [SerializeField]
        GameObject _eventTimeObject;

        [SerializeField]
        Text _eventTimeText;

        bool _showEventTime;

        public override void SyncHeader(StoryEpisode storyEpisode, StoryWorld storyWorld)
        {
            // Only event episodes are accepted; a normal episode fails this assertion with an
            // invalid-parameter error.
            MANA_ASSERT.IsTrue(storyEpisode.EpisodeModel.IsEvent, ErrorCode.INVALID_PARAMETERS, "イベント用のStoryWorldではありません");
            _headerImage.texture = ResourceManager.Instance.LoadLocalizedTexture<Texture>(ResourceManager.TextureType.EventStoryHeader, storyWorld.WorldModel.ImageId.ToString());
            // Remaining time is measured against the JST clock, and the world deadline wins over
            // the episode deadline: with the world EndDate empty and the episode EndDate set, the
            // episode's deadline is shown, and with neither set the label is hidden.
            DateTime now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            if (!string.IsNullOrEmpty(storyWorld.WorldModel.EndDate))
            {
                // ワールドの期限がある場合は、ワールドの期限を表示する
                TimeSpan timeSpan = DateTimeUtil.ParseDate(storyWorld.WorldModel.EndDate) - now;
                _eventTimeText.text = DateTimeUtil.MakeRestTimeString(timeSpan);
                _showEventTime = true;
            }
            else if (!string.IsNullOrEmpty(storyEpisode.EpisodeModel.EndDate))
            {
                // ワールドの期限が無い場合は、イベントの期限を表示する
                TimeSpan timeSpan = DateTimeUtil.ParseDate(storyEpisode.EpisodeModel.EndDate) - now;
                _eventTimeText.text = DateTimeUtil.MakeRestTimeString(timeSpan);
                _showEventTime = true;
            }
            else
            {
                _showEventTime = false;
            }
            _eventTimeObject.SetActive(_showEventTime);
        }

        public override void Show(bool isAnimation, Action callback)
        {
            CachedGameObject.SetActive(true);
            // The stored flag is reapplied because Hide switches the time object off.
            _eventTimeObject.SetActive(_showEventTime);
            _animatorHandler.Play(Convert.ToString(_Trigger.In), callback);
        }

        public override void Hide(Vector3 backWorldPosition, Action callback)
        {
            // Only the time label is switched off here; no Out animation is played.
            _eventTimeObject.SetActive(false);
        }
    }
}
