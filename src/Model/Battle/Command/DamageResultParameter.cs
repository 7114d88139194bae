/*
 * Per-target damage figures kept by DamageResultCollection in input order: the value ApplyDamage
 * reported and whether reduction or a barrier applied, without any command queue.
 */
namespace Mana.Model.Battle.Command {
    public class DamageResultParameter {

        public readonly uint damageValue;
        public readonly bool isReduceDamage;
        public readonly bool isBarrierDamage;

        public DamageResultParameter(uint damageValue,
                                     bool isReduceDamage,
                                     bool isBarrierDamage) {
            this.damageValue = damageValue;
            this.isReduceDamage = isReduceDamage;
            this.isBarrierDamage = isBarrierDamage;
        }
    }
}
