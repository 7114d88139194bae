/*
 * Holds one story world row. Only the full constructor assigns its properties, copying each
 * argument as given; the empty one leaves ids and order 0 and arrays and strings null.
 */
namespace Mana.Model.MasterData
{
    /// <summary>
    /// Story world row with its text: episode, image, BGM, order, the worlds that unlock it and its
    /// display period (raw date strings).
    /// </summary>
    public class StoryWorldModel
    {
        public StoryWorldModel()
        {
        }

        public StoryWorldModel(uint id, uint episodeId, uint imageId, string bgmName, int displayOrder, uint[] lockConditionWorldIds, string startDate, string endDate, string name, string subName, string rubyName, string lockConditionDescription)
        {
            ID = id;
            EpisodeId = episodeId;
            ImageId = imageId;
            BgmName = bgmName;
            DisplayOrder = displayOrder;
            // Stored by reference, not copied: edits to the caller's array show through
            // LockConditionWorldIds, and null stays null.
            LockConditionWorldIds = lockConditionWorldIds;
            // No parsing happens here, so a badly formed date string is accepted as is.
            StartDate = startDate;
            EndDate = endDate;
            // Name, SubName, RubyName in that order, unlike GuardianModel where RubyName comes
            // before SubName; all are strings, so a swap still compiles.
            Name = name;
            SubName = subName;
            RubyName = rubyName;
            LockConditionDescription = lockConditionDescription;
        }

        public uint ID { get; private set; }

        public uint EpisodeId { get; private set; }

        public uint ImageId { get; private set; }

        public string BgmName { get; private set; }

        public int DisplayOrder { get; private set; }

        public uint[] LockConditionWorldIds { get; private set; }

        public string StartDate { get; private set; }

        public string EndDate { get; private set; }

        public string Name { get; private set; }

        public string SubName { get; private set; }

        public string RubyName { get; private set; }

        public string LockConditionDescription { get; private set; }
    }
}
