/*
 * Abstract layer for passive-ability updates. Neither class adds state; both only forward their
 * constructor arguments to the shared ability-update bases.
 */
using Mana.Model.Battle.Skill;
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
    public abstract class UpdatePassiveAbilityCommandBase : UpdateAbilityCommandBase
    {
        public UpdatePassiveAbilityCommandBase(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
        }
    }

    /// <summary>
    /// Root for passive result entries. The battle user passive result derives from it, while the
    /// card passive result derives from UpdateAbilityCommandResultDataBase directly.
    /// </summary>
    public abstract class UpdatePassiveAbilityCommandResultDataBase : UpdateAbilityCommandResultDataBase
    {
        public UpdatePassiveAbilityCommandResultDataBase(string skillName,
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
