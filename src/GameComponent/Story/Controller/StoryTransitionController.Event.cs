/*
 * Handles the event branch of story navigation: opening an event episode or event world, showing a
 * locked world's detail modal, and backing out of the event episode and event world screens.
 * Transitions that leave a screen start the next one only from the container's Hide callback, so
 * the old view finishes hiding first.
 */
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Mana.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Story.UI.EpisodeSelect;
using Mana.GameComponent.Story.UI.WorldSelect;
using Mana.GameComponent.Story.UI.StageSelect;
using Mana.GameComponent.Story.UI.Modal;
using Mana.Model.Story;
using Mana.Library;
using UnityEngine;

namespace Mana.GameComponent.Story.Controller
{
    partial class StoryTransitionController
    {
        //--- View Transitions ---
        

        public void SelectEventEpisode(StoryEpisode episode)
        {
            _eventEpisodeSelectContainer.Hide(() =>
            {
                ShowEventWorldSelect(episode);
            });
        }


        public void SelectEventWorld(StoryWorld world, StoryEpisode episode)
        {
            ShowStageSelect(world, episode, true);
        }


        public void ShowLockedWorldDetail(StoryWorld world, StoryEpisode episode)
        {
            var lockedWorldDetailModalWindow = _modalWindowManager.Get<LockedWorldDetailModalWindow>();
            lockedWorldDetailModalWindow.Show(world, episode.WorldList);
        }


        public void BackFromEventEpisode()
        {
            // The flag is set by ShowInit when the scene opens straight on an event episode or the
            // event list, and cleared by ShowNormalWorldSelect; while set, back leaves the story
            // scene for the main menu.
            if (_shouldBackToMainMenuFromEventEpisode)
            {
                GoToMenu();
                return;
            }

            _eventEpisodeSelectContainer.Hide(() =>
            {
                ShowNormalWorldSelect();
            });
        }


        public void BackFromEventWorld()
        {
            _eventWorldSelectContainer.Hide(() =>
            {
                ShowEventList();
            });
        }
    }
}
