using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Its name is always CommandType.SubSkill as text. targetValueSet holds per-target values for
    /// display.
    /// </summary>
    public class SubSkillLogicResultData : LogicResultDataBase
    {
        public readonly SubSkill subSkill;
        public readonly TargetValueSet targetValueSet;
        /// <summary>
        /// Used when the processed total has to flow back to the source. It may be null.
        /// </summary>
        public readonly TargetValueSet returnTargetValueSet;// 内部処理用

        public SubSkillLogicResultData(
            CommandSource commandSource,
            BattleInfo battleInfo,
            SubSkill subSkill,
            TargetValueSet targetValueSet,
            TargetValueSet returnTargetValueSet = null,
            uint groupId = 0,
            BattleLogData battleLogData = null)
            : base(CommandType.SubSkill.ToString(), commandSource, battleInfo, groupId, battleLogData)
        {
            this.subSkill = subSkill;
            this.targetValueSet = targetValueSet;
            this.returnTargetValueSet = returnTargetValueSet; // 処理した合計値を自身に返す場合に利用する
        }

        /// <summary>
        /// The form the skill commands use, with named arguments: extra view info and the id of a
        /// sound effect, which every caller gives as none (nothing reads them).
        /// </summary>
        public SubSkillLogicResultData(
            CommandSource commandSource,
            BattleInfo battleInfo,
            SubSkill subSkill,
            TargetValueSet targetValueSet,
            BattleLogData battleLogData,
            object uiInfo,
            int seId)
            : this(commandSource, battleInfo, subSkill, targetValueSet, null, 0, battleLogData)
        {
        }
    }
}
