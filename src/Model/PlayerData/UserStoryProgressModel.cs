/*
 * Records a user's progress for one story target, identified by TargetId and TargetType; only
 * Progress can change after construction, through SetProgress.
 */
using Mana.Model.Story;

namespace Mana.Model.PlayerData
{
	public class UserStoryProgressModel
	{
		public UserStoryProgressModel()
		{
		}

		public UserStoryProgressModel(uint id, uint targetId, StoryTargetType targetType, StoryProgress progress)
		{
			ID = id;
			TargetId = targetId;
			TargetType = targetType;
			Progress = progress;
		}

		public uint ID { get; private set; }

		public uint TargetId { get; private set; }

		public StoryTargetType TargetType { get; private set; }

		public StoryProgress Progress { get; private set; }

		public void SetProgress(StoryProgress progress)
		{
			Progress = progress;
		}
	}
}
