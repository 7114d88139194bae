/*
 * Immutable outcome of one damage application: the value ApplyDamage reported, whether reduction
 * or a barrier applied, and the queue of follow-up commands it triggered, which is shared with the
 * producing collection.
 */
using System.Collections.Generic;

namespace Mana.Model.Battle.Command {
    public class DamageResult {

        public readonly uint damageValue;
        public readonly bool isReduceDamage;
        public readonly bool isBarrierDamage;
        public readonly Queue<ILogicCommand> resultQueue;

        public DamageResult(uint damageValue,
                            bool isReduceDamage,
                            bool isBarrierDamage,
                            Queue<ILogicCommand> resultQueue) {
            this.damageValue = damageValue;
            this.isReduceDamage = isReduceDamage;
            this.isBarrierDamage = isBarrierDamage;
            this.resultQueue = resultQueue;
        }
    }
}
