/*
 * Shows the world list for one event episode, with a header. Show runs only when not already
 * displayed. It reads the current time once, fills the header (clear badge, localized banner,
 * remaining time), destroys the previous rows and spawns one row per world, then fades in and runs
 * the callback. Hide fades out and deactivates, or only runs the callback when nothing is
 * displayed. _isDisplayed guards this pair, and row clicks report _selectedEpisode with the
 * clicked world.
 */
using System;
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Story;
using Mana.Resource;
using TeldaRel;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Story.UI.WorldSelect {
    ////////////////////////////////////////////////////////////////////////////////
    // EventWorldSelectContainer
    //   view of selecting world including header for event episode
    //
    public class EventWorldSelectContainer : GameBehaviour {
        //////////////////////////////////////////////////////////////////////
        // events
        public event Action<StoryWorld, StoryEpisode> onEventWorldClicked = (a, b) => {};

        //////////////////////////////////////////////////////////////////////
        // serialized fields
        [SerializeField] private GameObject _eventWorldListBasePrefab;
        [SerializeField] private Transform  _eventWorldListParentTransform;
        [SerializeField] private GameObject _clearBadgeObject;
        [SerializeField] private GameObject _eventTimeObject;
        [SerializeField] private Text       _eventTimeText;
        [SerializeField] private RawImage   _bannerImage;
        [SerializeField] private AnimatorHandler _containerHandler;
        [SerializeField] private CanvasGroup _canvasGroup;

        //////////////////////////////////////////////////////////////////////
        // private fields
        private bool               _isDisplayed = false;
        private StoryEpisode       _selectedEpisode;
        private List<EventWorldListBase> _worldBaseList = new List<EventWorldListBase>();

        //////////////////////////////////////////////////////////////////////
        // private types
        private enum _Trigger {
            FadeIn,
            FadeOut,
        }

        //////////////////////////////////////////////////////////////////////
        // public methods
        public void Initialize() {
            _canvasGroup.alpha = 0.0f; // this progress set to 1.0f after all setup is completed
        }

        public void Show(List<StoryWorld> eventWorldList, StoryEpisode episode, bool isAnimation, Action callback) {
            // A repeated Show while displayed does nothing, and its callback is not run.
            if (_isDisplayed) {
                return;
            }
            _isDisplayed = true;
            _selectedEpisode = episode;

            // One time value is shared by the header and the rows, so every remaining-time label
            // is computed from the same moment.
            DateTime currentDateTime = TimeManager.Instance.GetCurrentJSTTime();

            _SyncHeaderData(episode, currentDateTime);

            _ResetWorldView();
            _DeployWorldView(eventWorldList, currentDateTime);

            CachedGameObject.SetActive(true);
            _containerHandler.Play(_Trigger.FadeIn.ToString(), () => {
                CallbackUtil.Run(callback);
            });
        }

        private void _SyncHeaderData(StoryEpisode episode, DateTime currentDateTime) {
            // The badge and banner read _selectedEpisode while the end date reads the episode
            // parameter; Show sets the field from that parameter just before, so both are the same
            // episode.
            _clearBadgeObject.SetActive(_selectedEpisode.IsComplete);
            _bannerImage.texture = ResourceManager.Instance.LoadLocalizedTexture<Texture>(
                    ResourceManager.TextureType.EventStoryBanner, _selectedEpisode.EpisodeModel.ImageId.ToString());

            _eventTimeObject.SetActive(false);
            if (!string.IsNullOrEmpty(episode.EpisodeModel.EndDate)) {
                DateTime parsedEndDate = DateTimeUtil.ParseDate(episode.EpisodeModel.EndDate, "yyyy/MM/dd HH:mm:ss");
                TimeSpan restTime = parsedEndDate - currentDateTime;
                _eventTimeText.text = DateTimeUtil.MakeRestTimeString(restTime);
                _eventTimeObject.SetActive(true);
            }
        }

        public void Hide(System.Action callback = null) {
            if (!_isDisplayed) {
                // Hiding when nothing is displayed still runs the callback, so callers can chain
                // on it either way.
                CallbackUtil.Run(callback);
                return;
            }
            _isDisplayed = false;

            _containerHandler.Play(_Trigger.FadeOut.ToString(), () => {
                CachedGameObject.SetActive(false);
                CallbackUtil.Run(callback);
            });
        }

        /// <summary>
        /// Each Show spawns fresh rows instead of reusing them; the click handler reads
        /// _selectedEpisode when the click happens.
        /// </summary>
        private void _DeployWorldView(List<StoryWorld> worldList, DateTime currentDateTime) {
            foreach (StoryWorld world in worldList) {
                EventWorldListBase eventWorldListBase =
                    CommonUITools.SpawnPrefab<EventWorldListBase>(_eventWorldListBasePrefab, _eventWorldListParentTransform, worldPositionStays: true);

                eventWorldListBase.onWorldClicked +=
                    (selectedWorld) => onEventWorldClicked(selectedWorld, _selectedEpisode);

                eventWorldListBase.SetWorld(world, currentDateTime);
                _worldBaseList.Add(eventWorldListBase);
            }
        }

        /// <summary>
        /// The rows' GameObjects are destroyed and the list is cleared, so later resets do not
        /// reach the destroyed components again.
        /// </summary>
        private void _ResetWorldView() {
            foreach (EventWorldListBase eventWorldListBase in _worldBaseList) {
                GameObject.Destroy(eventWorldListBase.gameObject);
            }
            _worldBaseList.Clear();
        }
    }
}
