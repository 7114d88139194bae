/*
 * Holds one read-only row that places a card at the start of a battle, keyed by battle type and
 * battle ID, with the side, field slot, skill, stat changes and status to apply. The same row also
 * carries starting mana, maximum mana and hand counts for both sides. The full constructor is the
 * only way to set values, because every setter is private; the empty constructor leaves numbers at
 * 0, HasSummonSick false and BattleType at its zero value.
 */
using Mana.Model;
using Mana.Model.Battle;

namespace Mana.Model.MasterData
{
    public class InitPlacementModel
    {
        public InitPlacementModel() { }

        /// <summary>
        /// Copies each argument into its property without checks, so negative or out-of-range
        /// slots, stats and counts pass through unchanged.
        /// </summary>
        public InitPlacementModel(uint id, BattleType battleType, uint battleId, int playerSide, int fieldIndex, uint cardId, uint terrainCardId, uint skillId, bool hasSummonSick, int damage, int addAttack, int addLife, int status, int selfInitialMana, int selfInitialMaxMana, int opponentInitialMana, int opponentInitialMaxMana, int selfInitialHands, int opponentInitialHands)
        {
            this.ID = id;
            this.BattleType = battleType;
            this.BattleId = battleId;
            this.PlayerSide = playerSide;
            this.FieldIndex = fieldIndex;
            this.CardId = cardId;
            this.TerrainCardId = terrainCardId;
            this.SkillId = skillId;
            this.HasSummonSick = hasSummonSick;
            this.Damage = damage;
            this.AddAttack = addAttack;
            this.AddLife = addLife;
            this.Status = status;
            // The mana and hand counts sit on the placement row itself, so each row for a battle
            // holds its own copy of them.
            this.SelfInitialMana = selfInitialMana;
            this.SelfInitialMaxMana = selfInitialMaxMana;
            this.OpponentInitialMana = opponentInitialMana;
            this.OpponentInitialMaxMana = opponentInitialMaxMana;
            this.SelfInitialHands = selfInitialHands;
            this.OpponentInitialHands = opponentInitialHands;
        }

        public uint ID { get; private set; }
        public BattleType BattleType { get; private set; }
        public uint BattleId { get; private set; }
        public int PlayerSide { get; private set; }
        public int FieldIndex { get; private set; }
        public uint CardId { get; private set; }
        public uint TerrainCardId { get; private set; }
        public uint SkillId { get; private set; }
        public bool HasSummonSick { get; private set; }
        public int Damage { get; private set; }
        public int AddAttack { get; private set; }
        public int AddLife { get; private set; }
        public int Status { get; private set; }
        public int SelfInitialMana { get; private set; }
        public int SelfInitialMaxMana { get; private set; }
        public int OpponentInitialMana { get; private set; }
        public int OpponentInitialMaxMana { get; private set; }
        public int SelfInitialHands { get; private set; }
        public int OpponentInitialHands { get; private set; }
    }
}
