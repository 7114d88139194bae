/*
 * Holds one story episode master row, set once through the constructor and read through properties
 * whose setters are private.
 */
namespace Mana.Model.MasterData
{
    /// <summary>
    /// Story episode row with its text: image, order, event flag, the episodes that unlock it and its
    /// display period (raw date strings).
    /// </summary>
    public class StoryEpisodeModel
    {
        /// <summary>
        /// Leaves every property at its default: 0, false or null.
        /// </summary>
        public StoryEpisodeModel()
        {
        }

        public StoryEpisodeModel(uint id, uint imageId, int displayOrder, bool isEvent, uint[] lockConditionEpisodeIds, string startDate, string endDate, string name, string circleIconText)
        {
            ID = id;
            ImageId = imageId;
            DisplayOrder = displayOrder;
            IsEvent = isEvent;
            // The array is stored as passed, not copied, so later changes the caller makes to it
            // show through this property.
            LockConditionEpisodeIds = lockConditionEpisodeIds;
            StartDate = startDate;
            EndDate = endDate;
            Name = name;
            CircleIconText = circleIconText;
        }

        public uint ID { get; private set; }

        public uint ImageId { get; private set; }

        public int DisplayOrder { get; private set; }

        public bool IsEvent { get; private set; }

        public uint[] LockConditionEpisodeIds { get; private set; }

        /// <summary>
        /// Kept as text; this class neither parses nor checks its format.
        /// </summary>
        public string StartDate { get; private set; }

        public string EndDate { get; private set; }

        public string Name { get; private set; }

        public string CircleIconText { get; private set; }
    }
}
