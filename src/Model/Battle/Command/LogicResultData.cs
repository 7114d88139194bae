/*
 * Extends the base result record with the target info a command acted on; the group id defaults to
 * 0, which the base reports as no valid group, and the battle log defaults to null.
 */
using Mana.Model.Battle.BattleLog;

namespace Mana.Model.Battle.Command
{
    public class LogicResultData : LogicResultDataBase
    {
        public readonly BattleTargetInfo battleTargetInfo;

        public LogicResultData(
            string name,
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            uint groupId = 0,
            BattleLogData battleLogData = null)
            : base(name, commandSource, battleInfo, groupId, battleLogData)
        {
            this.battleTargetInfo = battleTargetInfo;
        }
    }
}
