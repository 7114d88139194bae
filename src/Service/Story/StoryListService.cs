/*
 * Builds the player-facing story lists by combining master data for episodes, worlds and stages
 * with the player's progress records. Episodes are built with their available worlds and
 * New/complete flags, then filtered by the completion of their lock-condition episodes. Worlds are
 * kept but flagged as locked, while stages are dropped unless all their lock-condition stages are
 * cleared. Each stage is paired with its CPU battle, enemy guardian and initial placements when a
 * battle exists, and methods taking now pass it to the repositories that select what is available
 * at that time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.MasterContext;
using Mana.Model.MasterData;
using Mana.Model.Story;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.Service.Story
{
    public class StoryListService
    {
        StoryEpisodeRepository _episodeRepository;
        StoryWorldRepository _worldRepository;
        StoryStageRepository _stageRepository;
        CpuBattleRepository _cpuBattleRepository;
        UserStoryProgressRepository _progressRepository;
        GuardianRepository _guardianRepository;
        InitPlacementRepository _initPlacementRepository;

        public StoryListService()
        {
            _episodeRepository = new StoryEpisodeRepository(MasterContextMap.Default);
            _worldRepository = new StoryWorldRepository(MasterContextMap.Default);
            _stageRepository = new StoryStageRepository(MasterContextMap.Default);
            _cpuBattleRepository = new CpuBattleRepository();
            _progressRepository = new UserStoryProgressRepository();
            _guardianRepository = new GuardianRepository(MasterContextMap.Default);
            _initPlacementRepository = new InitPlacementRepository();
        }

        public List<StoryEpisode> CreatePlayableEpisodeList(DateTime now, bool isEvent = false)
        {
            var episodeModelList = _episodeRepository.CreateByEvent(isEvent, now);
            // Ascending DisplayOrder, e.g. orders 3, 1, 2 become 1, 2, 3.
            episodeModelList.Sort((a, b) => a.DisplayOrder - b.DisplayOrder);

            var userEpisodeList = _CreateStoryEpisodeList(episodeModelList, now);
            // The lock check looks up conditions in the full, unfiltered list, so an episode whose
            // condition episode is not in that list, for example one not available at now or of
            // the other event kind, is never returned.
            return userEpisodeList.Where(episode => _IsAllEpisodeCleared(episode.EpisodeModel.LockConditionEpisodeIds, userEpisodeList)).ToList();
        }

        public StoryEpisode CreatePlayableEpisodeByWorldId(uint worldId, DateTime now)
        {
            var episodeId = _worldRepository.GetEpisodeId(worldId);
            return CreatePlayableEpisodeByEpisodeId(episodeId, now);
        }

        public StoryEpisode CreatePlayableEpisodeByEpisodeId(uint episodeId, DateTime now)
        {
            var episode = _episodeRepository.CreateById(episodeId);
            var episodeModelList = new List<StoryEpisodeModel>()
            {
                episode
            };

            // The one-element list reuses the shared builder; unlike CreatePlayableEpisodeList,
            // lock conditions are not checked here.
            return _CreateStoryEpisodeList(episodeModelList, now).FirstOrDefault();
        }

        private List<StoryEpisode> _CreateStoryEpisodeList(List<StoryEpisodeModel> episodeModelList,DateTime now)
        {
            var userEpisodeList = episodeModelList.Select(episode => new StoryEpisode(episode)).ToList();

            foreach (var userEpisode in userEpisodeList)
            {
                var userWorldList = _CreateAvailableWorldList(userEpisode.EpisodeModel.ID, now);
                userEpisode.AddWorldList(userWorldList);

                var worldIdList = userEpisode.CreateWorldIds();
                // New and complete are derived from the episode's worlds only, via the world IDs
                // collected after the world list is added.
                userEpisode.SetNew(_progressRepository.IsNew(worldIdList, StoryTargetType.World));
                userEpisode.SetComplete(
                    _progressRepository.IsAllCleared(worldIdList, StoryTargetType.World));
            }

            return userEpisodeList;
        }

        public List<StoryStage> CreatePlayableStageList(uint worldId, DateTime now)
        {
            var stageModelList = _stageRepository.CreateByWorldId(worldId, now);
            // Descending order puts the highest DisplayOrder first, so lastStageModel is taken
            // before the lock filter: with orders 1, 2, 3 the stage at 3 is the last one, and if
            // it is still locked no returned stage is marked last.
            stageModelList.Sort((a, b) => b.DisplayOrder - a.DisplayOrder);
            var lastStageModel = stageModelList.FirstOrDefault();

            var userStageList =
                stageModelList.Where(
                        stageModel =>
                            _progressRepository.IsAllCleared(stageModel.LockConditionStageIds,
                                StoryTargetType.Stage))
                    .Select(stageModel => _CreateStoryStage(stageModel, StoryTargetType.Stage)).ToList();

            // The comparison is by reference to the model instance picked above.
            userStageList.ForEach(storyStage => storyStage.SetLast(storyStage.StageModel == lastStageModel));

            return userStageList;
        }

        public List<StoryStage> CreateStageList(StageType stageType)
        {
            // No time or lock filtering here: every stage of the given type is returned.
            var stageModelList =
                _stageRepository.CreateAll()
                                .Where(stage => stage.StageType == stageType)
                                .ToList();

            var userStageList = stageModelList
                .Select(stageModel => _CreateStoryStage(stageModel, StoryTargetType.Stage)).ToList();

            return userStageList;
        }

        StoryStage _CreateStoryStage(StoryStageModel stageModel, StoryTargetType targetType)
        {
            var battle = _cpuBattleRepository.CreateById(stageModel.CpuBattleId);
            GuardianModel enemyGuardian = null;
            var placementList = new List<InitPlacementModel>();
            // Without a battle the stage gets a null guardian and an empty placement list.
            if (battle != null)
            {
                enemyGuardian = _guardianRepository.CreateById(battle.EnemyGuardianId);

                // Placements must match both the battle ID and the story battle type.
                placementList =
                _initPlacementRepository.CreateAll()
                        .FindAll(
                            obj => battle.ID == obj.BattleId && obj.BattleType == Mana.Model.Battle.BattleType.StoryBattle);
            }

            var stageProgress = _progressRepository.CreateByTarget(stageModel.ID, StoryTargetType.Stage);
            return new StoryStage(stageModel, battle ,stageProgress, enemyGuardian, placementList);
        }

        bool _IsAllEpisodeCleared(uint[] lockConditionEpisodeIds, List<StoryEpisode> episodeList)
        {
            foreach (var episodeId in lockConditionEpisodeIds)
            {
                var episode = _GetStoryEpisode(episodeId, episodeList);
                // A condition episode missing from the list counts as not cleared, and an empty
                // condition array passes.
                if (episode == null || episode.IsComplete == false)
                {
                    return false;
                }
            }

            return true;
        }

        StoryEpisode _GetStoryEpisode(uint episodeId, List<StoryEpisode> episodeList)
        {
            foreach (var episode in episodeList)
            {
                if (episode.EpisodeModel.ID == episodeId)
                {
                    return episode;
                }
            }
            // Returns the first episode with a matching ID, or null when none matches.
            return null;
        }

        List<StoryWorld> _CreateAvailableWorldList(uint episodeId, DateTime now)
        {
            var worldModelList = _worldRepository.CreateByEpisodeId(episodeId, now);
            worldModelList.Sort((a, b) => a.DisplayOrder - b.DisplayOrder);

            var userWorldList = new List<StoryWorld>();
            foreach (var worldModel in worldModelList)
            {
                //Model作成.
                var userWorld = new StoryWorld(worldModel, _progressRepository.CreateByTarget(worldModel.ID, StoryTargetType.World));

                //ワールドの解放条件を確認する

                var isAllCleared = _progressRepository.IsAllCleared(userWorld.WorldModel.LockConditionWorldIds, StoryTargetType.World);
                // Locked worlds stay in the list with the flag set, rather than being removed as
                // locked stages are.
                userWorld.SetLocked(!isAllCleared);

                userWorldList.Add(userWorld);
            }

            return userWorldList;
        }
    }
}
