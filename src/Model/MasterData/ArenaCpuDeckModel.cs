/*
 * Master data for an arena CPU deck: an ID, a guardian ID, a list of card IDs and a valid flag.
 */
namespace Mana.Model.MasterData
{
    public class ArenaCpuDeckModel
    {
        public ArenaCpuDeckModel()
        { }

        public ArenaCpuDeckModel(uint id, uint guardianId, uint[] cardIds, bool isValid)
        {
            ID = id;
            GuardianId = guardianId;
            // A null card list becomes an empty array, so this constructor never leaves CardIds
            // null; the parameterless one does.
            CardIds = cardIds ?? new uint[0];
            IsValid = isValid;
        }

        /// <summary> ID </summary>
        public uint ID { get; private set; }

        /// <summary> 守護者ID </summary>
        public uint GuardianId { get; private set; }

        /// <summary> カードIDリスト </summary>
        public uint[] CardIds { get; private set; }

        /// <summary> 有効フラグ </summary>
        public bool IsValid { get; private set; }
    }
}
