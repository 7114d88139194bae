/*
 * Holds one story stage row. Only the full constructor assigns its properties, copying each
 * argument as given; the empty constructor leaves numbers 0 and arrays and strings null. Dates
 * stay raw strings and are neither parsed nor compared here.
 */
using Mana.Model.Story;

namespace Mana.Model.MasterData
{
    /// <summary>
    /// Story stage row with its text: world, stage type, CPU battle, order, the stages that unlock it,
    /// two first-clear rewards, win/lose characters, info image and display period.
    /// </summary>
    public class StoryStageModel
    {
        public StoryStageModel()
        {
        }

        /// <summary>
        /// Each reward is three arguments, type, amount and item id, with the second reward right
        /// after the first. Same-shaped groups like these can be swapped whole without any compile
        /// error.
        /// </summary>
        public StoryStageModel(uint id, uint worldId, StageType stageType, uint cpuBattleId, string stageTypeDescription, int displayOrder, uint[] lockConditionStageIds, StoryRewardType rewardType1, int rewardNum1, uint rewardItemId1, StoryRewardType rewardType2, int rewardNum2, uint rewardItemId2, uint winCharacterId, uint loseCharacterId, uint infoImageId, string startDate, string endDate, string name, string description, string winText, string loseText, string infoTitle, string infoDescription)
        {
            ID = id;
            WorldId = worldId;
            StageType = stageType;
            CpuBattleId = cpuBattleId;
            StageTypeDescription = stageTypeDescription;
            DisplayOrder = displayOrder;
            // The array is stored by reference, not copied, so later changes to the caller's array
            // show through LockConditionStageIds; a null argument stays null.
            LockConditionStageIds = lockConditionStageIds;
            RewardType1 = rewardType1;
            RewardNum1 = rewardNum1;
            RewardItemId1 = rewardItemId1;
            RewardType2 = rewardType2;
            RewardNum2 = rewardNum2;
            RewardItemId2 = rewardItemId2;
            WinCharacterId = winCharacterId;
            LoseCharacterId = loseCharacterId;
            InfoImageId = infoImageId;
            // Kept as the raw strings passed in; nothing here checks their format or that start
            // comes before end.
            StartDate = startDate;
            EndDate = endDate;
            Name = name;
            Description = description;
            WinText = winText;
            LoseText = loseText;
            InfoTitle = infoTitle;
            InfoDescription = infoDescription;
        }

        public uint ID { get; private set; }

        public uint WorldId { get; private set; }

        public StageType StageType { get; private set; }

        public uint CpuBattleId { get; private set; }

        public string StageTypeDescription { get; private set; }

        /// <summary>
        /// Signed and unchecked; negative or repeated orders are stored as given.
        /// </summary>
        public int DisplayOrder { get; private set; }

        public uint[] LockConditionStageIds { get; private set; }

        public StoryRewardType RewardType1 { get; private set; }

        /// <summary>
        /// Signed, so a 0 or negative amount is stored without complaint.
        /// </summary>
        public int RewardNum1 { get; private set; }

        public uint RewardItemId1 { get; private set; }

        public StoryRewardType RewardType2 { get; private set; }

        public int RewardNum2 { get; private set; }

        public uint RewardItemId2 { get; private set; }

        public uint WinCharacterId { get; private set; }

        public uint LoseCharacterId { get; private set; }

        public uint InfoImageId { get; private set; }

        public string StartDate { get; private set; }

        public string EndDate { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public string WinText { get; private set; }

        public string LoseText { get; private set; }

        public string InfoTitle { get; private set; }

        public string InfoDescription { get; private set; }
    }
}
