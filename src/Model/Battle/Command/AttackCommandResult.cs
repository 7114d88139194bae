/*
 * Outcome of one attack, extending LogicResultData with the damage to each side, both controllers'
 * user ids, both field indexes, and flags for reduced damage, barrier damage and guts. The
 * constructor hands command name, source, battle info and target info to the base class and copies
 * every other argument into a readonly field of the same meaning. Those fields cannot be
 * reassigned after construction, though a referenced BattleTargetInfo object is not itself frozen.
 */
namespace Mana.Model.Battle.Command
{
    public class AttackCommandResult : LogicResultData
    {
        /// <summary>
        /// Stored separately from the base class's target info; nothing here checks whether the two
        /// differ.
        /// </summary>
        public readonly BattleTargetInfo BattleTargetInfoUnaffectedByTaunt;
        /// <summary>
        /// Damage values are uint, so zero is the smallest value and a negative amount cannot be
        /// expressed.
        /// </summary>
        public readonly uint DamageToAttacker;
        public readonly uint DamageToDefender;
        public readonly uint AttackerControllerUserId;
        public readonly uint DefenderControllerUserId;
        public readonly uint AttackerFieldIndex;
        public readonly uint DefenderFieldIndex;
        public readonly bool IsReduceDamageToAttacker;
        public readonly bool IsReduceDamageToDefender;
        public readonly bool IsBarrierDamageToAttacker;
        public readonly bool IsBarrierDamageToDefender;
        public readonly bool IsGutsInvoked;

        public AttackCommandResult(string commandName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo,
            BattleTargetInfo battleTargetInfoUnaffectedByTaunt, uint damageToAttacker, uint damageToDefender,
            uint attackerControllerUserId, uint defenderControllerUserId, uint attackerFieldIndex, uint defenderFieldIndex,
            bool isReduceDamageToAttacker, bool isReduceDamageToDefender, bool isBarrierDamageToAttacker, bool isBarrierDamageToDefender,
            bool isGutsInvoked)
            : base(commandName, commandSource, battleInfo, battleTargetInfo)
        {
            // Each argument maps to one field by its position in the signature; swapping two
            // same-typed uint or bool arguments at a call site still compiles and silently mixes
            // attacker and defender data.
            BattleTargetInfoUnaffectedByTaunt = battleTargetInfoUnaffectedByTaunt;
            DamageToAttacker = damageToAttacker;
            DamageToDefender = damageToDefender;
            AttackerControllerUserId = attackerControllerUserId;
            DefenderControllerUserId = defenderControllerUserId;
            AttackerFieldIndex = attackerFieldIndex;
            DefenderFieldIndex = defenderFieldIndex;
            IsReduceDamageToAttacker = isReduceDamageToAttacker;
            IsReduceDamageToDefender = isReduceDamageToDefender;
            IsBarrierDamageToAttacker = isBarrierDamageToAttacker;
            IsBarrierDamageToDefender = isBarrierDamageToDefender;
            IsGutsInvoked = isGutsInvoked;
        }
    }
}
