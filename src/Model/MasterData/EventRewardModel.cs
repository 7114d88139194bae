/*
 * Fixed once built: every setter is private, so values come only through the 23-argument
 * constructor, which copies each argument into the property of the same name.
 */
namespace Mana.Model.MasterData
{
    /// <summary>
    /// Event ranking reward row: the event, the ranking range it covers, the reward cards (comma-separated
    /// ids) and six item slots. The slots are read by name (ItemType1..6, Num1..6, Id1..6) and must stay uint.
    /// </summary>
    public class EventRewardModel
    {
        /// <summary>
        /// The empty constructor leaves every uint at 0 and CardIdList null.
        /// </summary>
        public EventRewardModel()
        {
        }

        /// <summary>
        /// Arguments come in this order: id, event, ranking range, card list, then the item type,
        /// count and id for each slot from 1 to 6.
        /// </summary>
        public EventRewardModel(uint id, uint eventId, uint minOrder, uint maxOrder, string cardIdList, uint itemType1, uint num1, uint id1, uint itemType2, uint num2, uint id2, uint itemType3, uint num3, uint id3, uint itemType4, uint num4, uint id4, uint itemType5, uint num5, uint id5, uint itemType6, uint num6, uint id6)
        {
            ID = id;
            EventId = eventId;
            MinOrder = minOrder;
            MaxOrder = maxOrder;
            CardIdList = cardIdList;
            ItemType1 = itemType1;
            Num1 = num1;
            Id1 = id1;
            ItemType2 = itemType2;
            Num2 = num2;
            Id2 = id2;
            ItemType3 = itemType3;
            Num3 = num3;
            Id3 = id3;
            ItemType4 = itemType4;
            Num4 = num4;
            Id4 = id4;
            ItemType5 = itemType5;
            Num5 = num5;
            Id5 = id5;
            ItemType6 = itemType6;
            Num6 = num6;
            Id6 = id6;
        }

        public uint ID { get; private set; }

        public uint EventId { get; private set; }

        /// <summary>
        /// MinOrder and MaxOrder are stored as given; nothing here checks that MinOrder is not
        /// above MaxOrder.
        /// </summary>
        public uint MinOrder { get; private set; }

        public uint MaxOrder { get; private set; }

        /// <summary>
        /// Kept as the raw comma-separated string; this class does not split it or parse it into
        /// ids.
        /// </summary>
        public string CardIdList { get; private set; }

        /// <summary>
        /// ItemType1, Num1 and Id1 together describe slot 1, and the same holds for slots 2 to 6.
        /// </summary>
        public uint ItemType1 { get; private set; }

        public uint Num1 { get; private set; }

        public uint Id1 { get; private set; }

        public uint ItemType2 { get; private set; }

        public uint Num2 { get; private set; }

        public uint Id2 { get; private set; }

        public uint ItemType3 { get; private set; }

        public uint Num3 { get; private set; }

        public uint Id3 { get; private set; }

        public uint ItemType4 { get; private set; }

        public uint Num4 { get; private set; }

        public uint Id4 { get; private set; }

        public uint ItemType5 { get; private set; }

        public uint Num5 { get; private set; }

        public uint Id5 { get; private set; }

        public uint ItemType6 { get; private set; }

        public uint Num6 { get; private set; }

        public uint Id6 { get; private set; }
    }
}
