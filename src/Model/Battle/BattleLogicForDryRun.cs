/*
 * Lets one battle logic instance be pointed at a different BattleInfo for dry runs, rebuilding its
 * command invoker on that info and resetting the phase to MAIN.
 */
using Mana.Model.Battle.CPU;

namespace Mana.Model.Battle {
    public class BattleLogicForDryRun : BattleLogic {
        public BattleLogicForDryRun(BattleInfo battleInfo) : base(battleInfo) {
        }

        public void SetBattleInfo(BattleInfo battleInfo) {
            _battleInfo = battleInfo;
            _logicCommandInvoker = new Command.LogicCommandInvoker(battleInfo);
            _currentPhase = Phase.MAIN;
        }
    }
}
