/*
 * Gathers the outcome of a batched damage call: one DamageResultParameter per target, appended in
 * input order, and one shared queue of triggered commands. LogicCommandAPI.Damage fills it.
 * Callers read parameters by the index of the matching input entry, or, for one target, through
 * GetSingleDamageResult.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Command {
    public class DamageResultCollection {

        private readonly List<DamageResultParameter> _damageParameterList = new List<DamageResultParameter>();

        public DamageResultCollection(Queue<ILogicCommand> resultQueue) {
            this.ResultQueue = resultQueue;
        }

        public Queue<ILogicCommand> ResultQueue { get; private set; }

        public void AddResultParameter(DamageResultParameter damageResultParameter) {
            _damageParameterList.Add(damageResultParameter);
        }

        public void EnqueueChildCommand(ILogicCommand childCommand) {
            ResultQueue.Enqueue(childCommand);
        }

        /// <summary>
        /// DamageResultが１件しか登録されていない前提で呼び出す.
        /// </summary>
        /// <returns>The single damage result.</returns>
        public DamageResult GetSingleDamageResult() {
            // Single throws InvalidOperationException unless exactly one parameter was added; the
            // returned result holds this collection's own queue reference.
            var damageResultParameter = _damageParameterList.Single();
            return new DamageResult(
                damageValue: damageResultParameter.damageValue,
                isReduceDamage: damageResultParameter.isReduceDamage,
                isBarrierDamage: damageResultParameter.isBarrierDamage,
                resultQueue: ResultQueue
            );
        }

        public DamageResultParameter GetDamageResultParameterByIndex(int index) {
            return _damageParameterList[index];
        }
    }
}
