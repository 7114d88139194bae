/*
 * Shared abstract roots for ability-update commands and their results: the command root adds
 * nothing to LogicCommandBase, while the result root carries the sub-skills an update switched on
 * and off.
 */
using Mana.Model.Battle.Skill;
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
    public abstract class UpdateAbilityCommandBase : LogicCommandBase
    {
        public UpdateAbilityCommandBase(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
        }
    }

    public abstract class UpdateAbilityCommandResultDataBase : LogicResultData
    {
        /// <summary>
        /// Sub-skills whose abilities became ready to activate in this update; the constructor
        /// stores the given list reference without copying it.
        /// </summary>
        public readonly List<SubSkill> activatedAbilitySubSkillList;
        public readonly List<SubSkill> deactivatedAbilitySubSkillList;

        /// <summary>
        /// Forwards the common fields to LogicResultData with null as its last argument, then
        /// stores both lists as given.
        /// </summary>
        public UpdateAbilityCommandResultDataBase(string skillName,
                                                   CommandSource commandSource,
                                                   BattleInfo battleInfo,
                                                   BattleTargetInfo battleTargetInfo,
                                                   uint groupId,
                                                   List<SubSkill> activatedAbilitySubSkillList,
                                                   List<SubSkill> deactivatedAbilitySubSkillList)
            : base(skillName, commandSource, battleInfo, battleTargetInfo, groupId, null)
        {
            this.activatedAbilitySubSkillList = activatedAbilitySubSkillList;
            this.deactivatedAbilitySubSkillList = deactivatedAbilitySubSkillList;
        }
    }
}
