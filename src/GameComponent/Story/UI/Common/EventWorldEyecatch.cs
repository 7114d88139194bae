/*
 * Eyecatch for the event world chapter-select view: it has no header data to sync, shows and hides
 * by playing the In and Out animator triggers, and relays its button press through an event.
 */
using System;
using UnityEngine;
using Mana.Library.Animation;
using Mana.Model.Story;

namespace Mana.GameComponent.Story.UI.Common
{
    /// <summary>
    /// イベントワールドの章選択画面で表示する演出用.
    /// </summary>
    [RequireComponent(typeof(AnimatorHandler))]
    public class EventWorldEyecatch : Eyecatch
    {
        // 章選択ボタンが押されたときのイベント
        public event Action onShowNormalWorldSelectButtonClicked = delegate {};

        public override void SyncHeader(StoryEpisode storyEpisode, StoryWorld storyWorld)
        {
        }

        public override void Show(bool isAnimation, Action callback)
        {
            CachedGameObject.SetActive(true);
            _animatorHandler.Play(Convert.ToString(_Trigger.In), callback);
        }

        public override void Hide(Vector3 backWorldPosition, Action callback)
        {
            // Plays Out without deactivating the object; Show reactivates it anyway.
            _animatorHandler.Play(Convert.ToString(_Trigger.Out), callback);
        }

        public void OnShowNormalWorldSelectButtonClicked()
        {
            onShowNormalWorldSelectButtonClicked();
        }
    }
}
