/*
 * Abstract layer for trigger-ability updates. The command class only forwards its build info, and
 * the result class only forwards the skill name, source, battle and target info, group ID and both
 * sub-skill lists.
 */
using Mana.Model.Battle.Skill;
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
    public abstract class UpdateTriggerAbilityCommandBase : UpdateAbilityCommandBase
    {
        public UpdateTriggerAbilityCommandBase(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
        }
    }

    /// <summary>
    /// Both the battle user and the card trigger results derive from this.
    /// </summary>
    public abstract class UpdateTriggerAbilityCommandResultDataBase : UpdateAbilityCommandResultDataBase
    {
        public UpdateTriggerAbilityCommandResultDataBase(string skillName,
                                               CommandSource commandSource,
                                               BattleInfo battleInfo,
                                               BattleTargetInfo battleTargetInfo,
                                               uint groupId,
                                               List<SubSkill> activatedAbilitySubSkillList,
                                               List<SubSkill> deactivatedAbilitySubSkillList)
            : base(skillName, commandSource, battleInfo, battleTargetInfo, groupId, activatedAbilitySubSkillList, deactivatedAbilitySubSkillList)
        {
        }
    }
}
