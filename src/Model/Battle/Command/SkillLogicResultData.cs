/*
 * Records a whole skill's execution result, naming it with the Skill command type's name and
 * keeping the skill itself alongside the base source, battle and target info.
 */
namespace Mana.Model.Battle.Command
{
    using Mana.Model.Battle.Skill;

    public class SkillLogicResultData : LogicResultData
    {
        public readonly BattleSkill skill;

        public SkillLogicResultData(
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            BattleSkill skill)
            : base(CommandType.Skill.ToString(), commandSource, battleInfo, battleTargetInfo)
        {
            this.skill = skill;
        }
    }
}
