/*
 * Re-evaluates a battle user's passive abilities and reports the change. The constructor takes the
 * user from the build info. Execution asks that user's ability collection for a passive status and
 * runs its update. It then records one sub-skill for each ability ready to activate or deactivate,
 * plus the user's guardian power cost, in a single result entry.
 */
using Mana.Model.Card.Ability;
using System.Linq;
using System.Collections.Generic;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// UpdatePassiveAbilityCommandBaseを使って、BattleUserPassiveAbilityCollectionのAbilityを更新するCommand
    /// 実行時の処理は、以下のとおり
    /// 1. BattleUserPassiveAbilityCollection.CreatePassiveAbilityStatus()、UpdateStatus()を使用して、ステータスを更新
    /// 2. 発動したSubSkillを作成して、ResultDataに詰め込む
    /// 3. 解除したSubSkillを作成して、ResultDataに詰め込む
    /// </summary>
    public class UpdateBattleUserPassiveAbilityCommand : UpdatePassiveAbilityCommandBase
    {
        private BattleUser _battleUser;

        public UpdateBattleUserPassiveAbilityCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            _battleUser = commandBuildInfo.GetBattleUser();
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // The status is obtained from the user's ability collection against the current battle
            // info on each execution.
            var status = _battleUser.BattleUserAbilityCollection.CreatePassiveAbilityStatus(_battleInfo);
            // The activate and deactivate lists below are read only after this update has run.
            status.UpdateStatus();

            // Each passive ability contributes exactly its one subSkill, so three abilities ready
            // to activate give a three-entry list. The guardian power cost is read after the
            // status update.
            LogicResultData result = new UpdateBattleUserPassiveAbilityCommandResultData(_commandName,
                                                                                           _commandSource,
                                                                                           _battleInfo,
                                                                                           _battleTargetInfo,
                                                                                           _groupId,
                                                                                           status.ReadyToActivateAbilityList.Select(ability => ability.subSkill).ToList(),
                                                                                           status.ReadyToDeactivateAbilityList.Select(ability => ability.subSkill).ToList(),
                                                                                           _battleUser.GetGuardianPowerCost());
            return new LogicCommandResultInfo(result, false);
        }
    }

    /// <summary>
    /// Result entry for a battle user's passive update; it adds the guardian power cost to the
    /// inherited activated and deactivated sub-skill lists.
    /// </summary>
    public class UpdateBattleUserPassiveAbilityCommandResultData : UpdatePassiveAbilityCommandResultDataBase
    {
        /// <summary>
        /// Public and writable, unlike the readonly lists inherited from the base.
        /// </summary>
        public int GuardianPowerCost;

        public UpdateBattleUserPassiveAbilityCommandResultData(string skillName,
                                                                CommandSource commandSource,
                                                                BattleInfo battleInfo,
                                                                BattleTargetInfo battleTargetInfo,
                                                                uint groupId,
                                                                List<SubSkill> activatedAbilitySubSkillList,
                                                                List<SubSkill> deactivatedAbilitySubSkillList,
                                                                int guardianPowerCost) : base(skillName, commandSource, battleInfo, battleTargetInfo, groupId, activatedAbilitySubSkillList, deactivatedAbilitySubSkillList)
        {
            GuardianPowerCost = guardianPowerCost;
        }
    }
}
