/*
 * Re-evaluates the trigger abilities held by one card, taken from the command source. Every
 * sub-skill of each ability ready to activate or deactivate is reported in a single result entry.
 * Unlike the card passive command, no stats are snapshot and nothing is healed.
 */
using System.Linq;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// UserCardの持つTriggerAbilityを更新する
    /// </summary>
    public class UpdateUserCardTriggerAbilityCommand : UpdateTriggerAbilityCommandBase
    {
        private Card.UserCard _userCard;

        public UpdateUserCardTriggerAbilityCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            _userCard = commandBuildInfo.CommandSource.userCard;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // The card itself builds and updates the status here, whereas battle users go through
            // their ability collection.
            var status = _userCard.UpdateTriggerAbilityStatus(_battleInfo);

            // Each ability's whole skill is flattened in ability order, so abilities with 1 and 4
            // sub-skills give a five-entry list.
            LogicResultData result = new UpdateUserCardTriggerAbilityCommandResultData(_commandName,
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
    /// Adds no fields; it only gives this command a card-level result type.
    /// </summary>
    public class UpdateUserCardTriggerAbilityCommandResultData : UpdateTriggerAbilityCommandResultDataBase
    {
        public UpdateUserCardTriggerAbilityCommandResultData(string skillName,
                                                              CommandSource commandSource,
                                                              BattleInfo battleInfo,
                                                              BattleTargetInfo battleTargetInfo,
                                                              uint groupId, System.Collections.Generic.List<Mana.Model.Battle.Skill.SubSkill> activatedAbilitySubSkillList, System.Collections.Generic.List<Mana.Model.Battle.Skill.SubSkill> deactivatedAbilitySubSkillList) : base(skillName, commandSource, battleInfo, battleTargetInfo, groupId, activatedAbilitySubSkillList, deactivatedAbilitySubSkillList)
        {
        }
    }
}
