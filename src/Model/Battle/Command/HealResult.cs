/*
 * Outcome of LogicCommandAPI.Heal: the requested heal value, not the life actually gained, plus
 * commands the heal triggered.
 */
using System.Collections.Generic;

namespace Mana.Model.Battle.Command {
    public class HealResult {

        public readonly uint healValue;
        public readonly Queue<ILogicCommand> resultQueue;

        public HealResult(uint healValue, Queue<ILogicCommand> resultQueue) {
            this.healValue = healValue;
            this.resultQueue = resultQueue;
        }
    }
}
