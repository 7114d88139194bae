/*
 * One row in the event world list. SetWorld stores the world and fills the name and the new and
 * clear badges. When the world has an end date, it also fills a remaining-time label computed from
 * the caller's current time. Clicking raises onWorldClicked with the stored world.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.Library;
using Mana.Model.Story;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Story.UI.WorldSelect {
    ////////////////////////////////////////////////////////////////////////////////
    // EventWorldListBase
    //   world list component for event episode
    //
    public class EventWorldListBase : GameBehaviour {
        //////////////////////////////////////////////////////////////////////
        // events
        public event Action<StoryWorld> onWorldClicked = (_) => {};

        //////////////////////////////////////////////////////////////////////
        // serialized fields
        [SerializeField] private Text       _worldNameText;
        [SerializeField] private Text       _worldTimeText;
        [SerializeField] private GameObject _worldTimeObject;
        [SerializeField] private GameObject _newBadgeObject;
        [SerializeField] private GameObject _clearBadgeObject;

        //////////////////////////////////////////////////////////////////////
        // private fields
        private StoryWorld _world;

        //////////////////////////////////////////////////////////////////////
        // public methods
        public void SetWorld(StoryWorld world, DateTime currentDateTime) {
            _world = world;
            _SyncData(currentDateTime);
        }

        private void _SyncData(DateTime currentDateTime) {
            _worldNameText.text = _world.WorldModel.Name;
            _newBadgeObject.SetActive(_world.IsNew());
            _clearBadgeObject.SetActive(_world.IsCleared());

            // The time label is hidden first and shown only when an end date exists, so a world
            // without one keeps no time text from an earlier SetWorld.
            _worldTimeObject.SetActive(false);
            if (!string.IsNullOrEmpty(_world.WorldModel.EndDate)) {
                // The end date string is parsed with a fixed year/month/day hour:minute:second
                // pattern; restTime is the end minus now, so an end date already passed gives a
                // negative span.
                DateTime parsedEndDate = DateTimeUtil.ParseDate(_world.WorldModel.EndDate, "yyyy/MM/dd HH:mm:ss");
                TimeSpan restTime = parsedEndDate - currentDateTime;
                _worldTimeText.text = DateTimeUtil.MakeRestTimeString(restTime);
                _worldTimeObject.SetActive(true);
            }
        }

        public void ClickWorldButton() {
            // The event starts with an empty handler, so this check does not skip the call when
            // nothing has subscribed.
            if (onWorldClicked != null) {
                onWorldClicked(_world);
            }
        }
    }
}
