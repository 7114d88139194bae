/*
 * Marks a story stage and its world as being played when a battle on that stage starts. Each
 * record moves from New to Playing only on first entry, and each write goes through the caller's
 * transaction.
 */
using System;
using MIDEFEN.Repository;
using Mana.MasterContext;
using Mana.Model.Story;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.Service.Story.Battle
{
    public class BattleStoryStartService
    {
        protected UserStoryProgressRepository _userStoryProgressRepository;
        protected StoryStageRepository _storyStageRepository;

        public BattleStoryStartService()
        {
            _userStoryProgressRepository = new UserStoryProgressRepository();
            _storyStageRepository = new StoryStageRepository(MasterContextMap.Default);
        }

        public void StoreStoryBattleStart(IStorableDaoTransaction tx, uint stageId)
        {
            // A stage ID of zero writes nothing.
            if (stageId == 0)
            {
                return;
            }

            var stageProgress = _userStoryProgressRepository.CreateByTarget(stageId, StoryTargetType.Stage);
            // Only a New stage is changed, so a stage already Playing or further along is left as
            // it is.
            if (stageProgress.Progress == StoryProgress.New)
            {
                stageProgress.SetProgress(StoryProgress.Playing);
                _userStoryProgressRepository.Store(stageProgress, tx);
            }

            //ワールドが初見だった場合保存する
            var storyStage = _storyStageRepository.CreateById(stageId);
            // The world check runs even when the stage was already started, so a world still New
            // is promoted by any stage start inside it.
            var worldProgress = _userStoryProgressRepository.CreateByTarget(storyStage.WorldId, StoryTargetType.World);
            if (worldProgress.Progress == StoryProgress.New)
            {
                worldProgress.SetProgress(StoryProgress.Playing);
                _userStoryProgressRepository.Store(worldProgress, tx);
            }
        }
    }
}
