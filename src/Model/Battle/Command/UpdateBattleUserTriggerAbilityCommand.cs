/*
 * Re-evaluates a battle user's trigger abilities and reports the change. The user comes from the
 * build info, and a trigger status is taken from the user's ability collection and updated. Every
 * sub-skill of each ability ready to activate or deactivate is then reported in a single result
 * entry.
 */
using System.Linq;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// BattleUserTriggerAbilityCollectionのAbilityを更新する
    /// </summary>
    public class UpdateBattleUserTriggerAbilityCommand : UpdateTriggerAbilityCommandBase
    {
        private BattleUser _battleUser;

        public UpdateBattleUserTriggerAbilityCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            _battleUser = commandBuildInfo.GetBattleUser();
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // The status is built from the current battle info, and its lists are read only after
            // UpdateStatus runs.
            var status = _battleUser.BattleUserAbilityCollection.CreateTriggerAbilityStatus(_battleInfo);
            status.UpdateStatus();

            // Unlike passive abilities, a trigger ability contributes its whole skill, whose
            // subSkillList is flattened in ability order. For example, two abilities whose skills
            // hold 2 and 3 sub-skills yield a five-entry list.
            LogicResultData result = new UpdateBattleUserTriggerAbilityCommandResultData(_commandName,
                                                                                           _commandSource,
                                                                                           _battleInfo,
                                                                                           _battleTargetInfo,
                                                                                           _groupId,
                                                                                           status.ReadyToActivateAbilityList.Select(ability => ability.Skill).SelectMany(skill => skill.subSkillList).ToList(),
                                                                                           status.ReadyToDeactivateAbilityList.Select(ability => ability.Skill).SelectMany(skill => skill.subSkillList).ToList());
            return new LogicCommandResultInfo(result, false);
        }
    }

    /// <summary>
    /// Adds no fields; it only gives this command a result type distinct from the card-level
    /// trigger result.
    /// </summary>
    public class UpdateBattleUserTriggerAbilityCommandResultData : UpdateTriggerAbilityCommandResultDataBase
    {
        public UpdateBattleUserTriggerAbilityCommandResultData(string skillName,
                                                                CommandSource commandSource,
                                                                BattleInfo battleInfo,
                                                                BattleTargetInfo battleTargetInfo,
                                                                uint groupId,
                                                                System.Collections.Generic.List<Mana.Model.Battle.Skill.SubSkill> activatedAbilitySubSkillList,
                                                                System.Collections.Generic.List<Mana.Model.Battle.Skill.SubSkill> deactivatedAbilitySubSkillList) : base(skillName, commandSource, battleInfo, battleTargetInfo, groupId, activatedAbilitySubSkillList, deactivatedAbilitySubSkillList)
        {
        }
    }
}
