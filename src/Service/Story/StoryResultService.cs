/*
 * Records a stage clear and climbs from stage to world to episode, returning early at the first
 * level that is not newly complete. Each clear is stored through tx before the next check runs.
 * The result's two flags say whether the stage and its world were newly cleared, the id is the
 * released episode (0 for none), and the list holds the worlds released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.MasterContext;
using Mana.Model.MasterData;
using Mana.Model.Story;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.Service.Story
{
	/// <summary>
	/// ステージクリアを保存し、初回クリアと新しく解放されたワールド・エピソードを返す。
	/// A world is cleared when its last uncleared stage is cleared; worlds whose lock conditions are then all
	/// cleared are released, and when every world of the episode is cleared the episode that it unlocks is released.
	/// </summary>
	public class StoryResultService
	{
		protected UserStoryProgressRepository _userStoryProgressRepository;
		protected StoryStageRepository _storyStageRepository;
		protected StoryWorldRepository _storyWorldRepository;
		protected StoryEpisodeRepository _storyEpisodeRepository;

		public StoryResultService()
		{
			_userStoryProgressRepository = new UserStoryProgressRepository();
			_storyStageRepository = new StoryStageRepository(MasterContextMap.Default);
			_storyWorldRepository = new StoryWorldRepository(MasterContextMap.Default);
			_storyEpisodeRepository = new StoryEpisodeRepository(MasterContextMap.Default);
		}

		public StoryResult StoreStoryClear(IStorableDaoTransaction tx, uint stageId, DateTime now)
		{
			var stageProgress = _userStoryProgressRepository.CreateByTarget(stageId, StoryTargetType.Stage);
			// A stage cleared before returns (false, false, 0, null) and stores nothing.
			if (stageProgress.Progress == StoryProgress.Cleared)
			{
				return new StoryResult(false, false, 0u, null);
			}
			stageProgress.SetProgress(StoryProgress.Cleared);
			_userStoryProgressRepository.Store(stageProgress, tx);

			var worldId = _storyStageRepository.CreateById(stageId).WorldId;
			// Example: a world of stages 1, 2 and 3 with stage 2 uncleared; clearing 3 stores it
			// and returns (true, false, 0, null).
			var otherStageIds = _storyStageRepository.GetOtherStageIdList(worldId, stageId, now).ToArray();
			if (!_userStoryProgressRepository.IsAllCleared(otherStageIds, StoryTargetType.Stage))
			{
				return new StoryResult(true, false, 0u, null);
			}

			var worldProgress = _userStoryProgressRepository.CreateByTarget(worldId, StoryTargetType.World);
			// A world cleared earlier reports the stage as new but releases nothing.
			if (worldProgress.Progress == StoryProgress.Cleared)
			{
				return new StoryResult(true, false, 0u, null);
			}
			worldProgress.SetProgress(StoryProgress.Cleared);
			_userStoryProgressRepository.Store(worldProgress, tx);

			// The world's own progress is already stored above, so it counts as cleared in these checks.
			List<StoryWorldModel> releaseWorldModelList = _storyWorldRepository.CreateByLockConditionId(worldId, now)
				.Where(world => _userStoryProgressRepository.IsAllCleared(world.LockConditionWorldIds, StoryTargetType.World))
				.ToList();

			uint releaseEpisodeId = 0u;
			var otherWorldIds = _storyWorldRepository.GetOtherWorldIdList(worldId, now).ToArray();
			if (_userStoryProgressRepository.IsAllCleared(otherWorldIds, StoryTargetType.World))
			{
				var episodeId = _storyWorldRepository.GetEpisodeId(worldId);
				// Only the first episode locked by this episode is reported; with none, the id
				// stays 0.
				var releaseEpisode = _storyEpisodeRepository.CreateByLockConditionId(episodeId, now).FirstOrDefault();
				releaseEpisodeId = releaseEpisode != null ? releaseEpisode.ID : 0u;
			}

			// Both flags true means the world was newly cleared; the world list can still be empty
			// when no locked world has all of its conditions cleared.
			return new StoryResult(true, true, releaseEpisodeId, releaseWorldModelList);
		}
	}
}
