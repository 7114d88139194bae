using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.Model.MasterData;
using Mana.Model.Story;

namespace Mana.GameComponent.Story.Controller
{
    /// <summary>
    /// Builds the episodes, worlds and stages the story screens show, from the story list
    /// service at the current JST time, so only playable (in period) ones are returned.
    /// </summary>
    public class StoryProgressController : GameBehaviour
    {
        private StorySceneController _rootController;

        public void Initialize(StorySceneController rootController)
        {
            _rootController = rootController;
        }

        public List<StoryEpisode> CreateEpisodeList(bool isEvent)
        {
            return _rootController.ServiceManager.StoryListService.CreatePlayableEpisodeList(GameSingleton<TimeManager>.Instance.GetCurrentJSTTime(), isEvent);
        }

        public StoryEpisode CreateEpisodeByEpisodeId(uint episodeId)
        {
            return _rootController.ServiceManager.StoryListService.CreatePlayableEpisodeByEpisodeId(episodeId, GameSingleton<TimeManager>.Instance.GetCurrentJSTTime());
        }

        public StoryEpisode CreateEpisodeByWorldId(uint worldId)
        {
            return _rootController.ServiceManager.StoryListService.CreatePlayableEpisodeByWorldId(worldId, GameSingleton<TimeManager>.Instance.GetCurrentJSTTime());
        }

        public List<StoryStage> CreateStageList(StoryWorldModel worldModel, StoryEpisodeModel episodeModel)
        {
            var stageList = _rootController.ServiceManager.StoryListService.CreatePlayableStageList(worldModel.ID, GameSingleton<TimeManager>.Instance.GetCurrentJSTTime());
            // Each stage knows its world and episode: the stage screens, the period checks before a stage starts
            // and the scene parameters read them.
            stageList.ForEach(stage => stage.SetWorldEpisode(worldModel, episodeModel));
            return stageList;
        }
    }
}
