/*
 * Describes one reward tier for a rank match: the rank match ID, a MinOrder to MaxOrder range, a
 * rank ID, a card ID list string and six reward slots. Each slot is a matching trio of item type,
 * count and ID with the same number suffix. Every value is stored in a GuardProperty wrapper and
 * read back through its property, and all of them are set once by the constructor.
 */
namespace Mana.Model.MasterData
{
    public class RankMatchRewardModel
    {
        /// <summary>
        /// Every property in this class sets its wrapper's Value and reads the wrapper back as a
        /// uint or string, so a new field needs both a wrapper and a property written the same way.
        /// </summary>
        GuardProperty.GuardUint _ID = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _RankMatchId = new GuardProperty.GuardUint();
        /// <summary>
        /// The order bounds are stored as given; nothing here checks that MinOrder is not larger
        /// than MaxOrder.
        /// </summary>
        GuardProperty.GuardUint _MinOrder = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _MaxOrder = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _RankId = new GuardProperty.GuardUint();
        /// <summary>
        /// Kept as a single string; nothing in this class splits or validates the list.
        /// </summary>
        GuardProperty.GuardString _CardIdList = new GuardProperty.GuardString();
        /// <summary>
        /// Slot fields are grouped by suffix, so ItemType1, Num1 and Id1 describe the first reward
        /// and so on up to slot 6, and the item type is a raw uint, not an enum.
        /// </summary>
        GuardProperty.GuardUint _ItemType1 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Num1 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Id1 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _ItemType2 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Num2 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Id2 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _ItemType3 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Num3 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Id3 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _ItemType4 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Num4 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Id4 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _ItemType5 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Num5 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Id5 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _ItemType6 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Num6 = new GuardProperty.GuardUint();
        GuardProperty.GuardUint _Id6 = new GuardProperty.GuardUint();

        public RankMatchRewardModel() { }

        /// <summary>
        /// The arguments come in the same order as the slot fields, each slot's type, count and ID
        /// in turn, so moving a parameter shifts every later slot.
        /// </summary>
        public RankMatchRewardModel(uint id, uint rankMatchId, uint minOrder, uint maxOrder, uint rankId, string cardIdList, uint itemType1, uint num1, uint id1, uint itemType2, uint num2, uint id2, uint itemType3, uint num3, uint id3, uint itemType4, uint num4, uint id4, uint itemType5, uint num5, uint id5, uint itemType6, uint num6, uint id6)
        {
            this.ID = id;
            this.RankMatchId = rankMatchId;
            this.MinOrder = minOrder;
            this.MaxOrder = maxOrder;
            this.RankId = rankId;
            this.CardIdList = cardIdList;
            this.ItemType1 = itemType1;
            this.Num1 = num1;
            this.Id1 = id1;
            this.ItemType2 = itemType2;
            this.Num2 = num2;
            this.Id2 = id2;
            this.ItemType3 = itemType3;
            this.Num3 = num3;
            this.Id3 = id3;
            this.ItemType4 = itemType4;
            this.Num4 = num4;
            this.Id4 = id4;
            this.ItemType5 = itemType5;
            this.Num5 = num5;
            this.Id5 = id5;
            this.ItemType6 = itemType6;
            this.Num6 = num6;
            this.Id6 = id6;
        }

        public uint ID { get { return _ID; } private set { _ID.Value = value; } }
        public uint RankMatchId { get { return _RankMatchId; } private set { _RankMatchId.Value = value; } }
        public uint MinOrder { get { return _MinOrder; } private set { _MinOrder.Value = value; } }
        public uint MaxOrder { get { return _MaxOrder; } private set { _MaxOrder.Value = value; } }
        public uint RankId { get { return _RankId; } private set { _RankId.Value = value; } }
        public string CardIdList { get { return _CardIdList; } private set { _CardIdList.Value = value; } }
        public uint ItemType1 { get { return _ItemType1; } private set { _ItemType1.Value = value; } }
        public uint Num1 { get { return _Num1; } private set { _Num1.Value = value; } }
        public uint Id1 { get { return _Id1; } private set { _Id1.Value = value; } }
        public uint ItemType2 { get { return _ItemType2; } private set { _ItemType2.Value = value; } }
        public uint Num2 { get { return _Num2; } private set { _Num2.Value = value; } }
        public uint Id2 { get { return _Id2; } private set { _Id2.Value = value; } }
        public uint ItemType3 { get { return _ItemType3; } private set { _ItemType3.Value = value; } }
        public uint Num3 { get { return _Num3; } private set { _Num3.Value = value; } }
        public uint Id3 { get { return _Id3; } private set { _Id3.Value = value; } }
        public uint ItemType4 { get { return _ItemType4; } private set { _ItemType4.Value = value; } }
        public uint Num4 { get { return _Num4; } private set { _Num4.Value = value; } }
        public uint Id4 { get { return _Id4; } private set { _Id4.Value = value; } }
        public uint ItemType5 { get { return _ItemType5; } private set { _ItemType5.Value = value; } }
        public uint Num5 { get { return _Num5; } private set { _Num5.Value = value; } }
        public uint Id5 { get { return _Id5; } private set { _Id5.Value = value; } }
        public uint ItemType6 { get { return _ItemType6; } private set { _ItemType6.Value = value; } }
        public uint Num6 { get { return _Num6; } private set { _Num6.Value = value; } }
        public uint Id6 { get { return _Id6; } private set { _Id6.Value = value; } }

    }
}
