/*
 * Read-only description of a computer opponent for PvP, keyed by battle type and battle ID. It
 * holds a display name, title, rank, rate, AI logic selection, guardian ID, card ID list and a
 * validity flag, all set once through the constructor.
 */
using Mana.Model.Battle;

namespace Mana.Model.MasterData
{
    public class PvpCpuModel
    {
        public PvpCpuModel() { }

        public PvpCpuModel(uint id, BattleType battleType, uint battleId, string cpuName, uint titleId, uint rankId, int rate, AILogicType aILogicType, uint aILogicId, uint guardianId, uint[] cardIds, bool isValid)
        {
            this.ID = id;
            this.BattleType = battleType;
            this.BattleId = battleId;
            this.CpuName = cpuName;
            this.TitleId = titleId;
            this.RankId = rankId;
            this.Rate = rate;
            this.AILogicType = aILogicType;
            this.AILogicId = aILogicId;
            this.GuardianId = guardianId;
            // A null card list becomes an empty array, so CardIds is never null after this
            // constructor; the parameterless constructor still leaves it null.
            this.CardIds = cardIds == null ? new uint[0] : cardIds;
            this.IsValid = isValid;
        }

        public uint ID { get; private set; }
        public BattleType BattleType { get; private set; }
        public uint BattleId { get; private set; }
        public string CpuName { get; private set; }
        public uint TitleId { get; private set; }
        public uint RankId { get; private set; }
        public int Rate { get; private set; }
        public AILogicType AILogicType { get; private set; }
        public uint AILogicId { get; private set; }
        public uint GuardianId { get; private set; }
        public uint[] CardIds { get; private set; }
        public bool IsValid { get; private set; }
    }
}
