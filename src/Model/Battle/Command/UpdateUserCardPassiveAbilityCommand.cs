/*
 * Re-evaluates the passive abilities reaching one card and reports how its stats moved. The card
 * comes from the command source. Execution snapshots power, current life and max life, updates the
 * passive status, removes expired abilities and heals by any drop in max life. It then records
 * before/after pairs and the activated and deactivated sub-skills in a single result entry.
 */
using Mana.Model.Card;
using Mana.Model.Card.Ability;
using System.Linq;
using System.Collections.Generic;
using System;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// UpdatePassiveAbilityCommandBaseを使って、UserCardに届いているPassiveAbilityを更新するCommand
    /// 実行時の処理は、以下のとおり
    /// 1. UserCard.UpdatePassiveAbilityStatus()でステータスを更新
    /// 2. 発動したSubSkillを作成して、ResultDataに詰め込む
    /// 3. 解除したSubSkillを作成して、ResultDataに詰め込む
    /// </summary>
    public class UpdateUserCardPassiveAbilityCommand : UpdatePassiveAbilityCommandBase
    {
        private UserCard _userCard;

        public UpdateUserCardPassiveAbilityCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            _userCard = commandBuildInfo.CommandSource.userCard;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // Snapshots are taken before any change, so each pair spans the whole effect of this
            // execution.
            uint beforeMaxToughness = _userCard.GetCurrentMaxLife();
            uint beforePower = _userCard.GetCurrentPower();
            uint beforeCurrentToughness = _userCard.GetCurrentLife();

            var status = _userCard.UpdatePassiveAbilityStatus(_battleInfo);

            // Expired abilities are removed after the status update and before the after values
            // are read, so their loss shows in the pairs.
            _userCard.RemoveExpiredAbility();

            uint afterMaxToughness = _userCard.GetCurrentMaxLife();
            // The heal equals the drop in max life: before 7 and after 5 gives 2. If max life
            // rose, for example from 5 to 7, the uint subtraction wraps and the int cast gives -2
            // in the default unchecked context. Math.Max turns that into 0, so nothing is healed.
            _userCard.ApplyHeal((uint)Math.Max(0, (int)(beforeMaxToughness - afterMaxToughness)));
            uint afterPower = _userCard.GetCurrentPower();
            // Read after the heal, so the after value of current life already includes it.
            uint afterCurrentToughness = _userCard.GetCurrentLife();

            var _beforeAfterPower = new Tuple<uint, uint>(beforePower, afterPower);
            var _beforeAfterToughness = new Tuple<uint, uint>(beforeCurrentToughness, afterCurrentToughness);
            var _beforeAfterMaxToughness = new Tuple<uint, uint>(beforeMaxToughness, afterMaxToughness);

            // Passive abilities give one subSkill each, as in the battle user variant.
            LogicResultData result = new UpdateUserCardPassiveAbilityCommandResultData(_commandName,
                _commandSource,
                _battleInfo,
                _battleTargetInfo,
                _groupId,
                _beforeAfterPower,
                _beforeAfterToughness,
                _beforeAfterMaxToughness,
                status.ReadyToActivateAbilityList.Select(ability => ability.subSkill).ToList(),
                status.ReadyToDeactivateAbilityList.Select(ability => ability.subSkill).ToList());
            return new LogicCommandResultInfo(result, false);
        }
    }

    /// <summary>
    /// Derives from UpdateAbilityCommandResultDataBase directly, not from
    /// UpdatePassiveAbilityCommandResultDataBase.
    /// </summary>
    public class UpdateUserCardPassiveAbilityCommandResultData : UpdateAbilityCommandResultDataBase
    {
        /// <summary>
        /// Each tuple holds the before value in Item1 and the after value in Item2.
        /// </summary>
        public readonly Tuple<uint, uint> beforeAfterPower;
        public readonly Tuple<uint, uint> beforeAfterToughness;
        public readonly Tuple<uint, uint> beforeAfterMaxToughness;

        public UpdateUserCardPassiveAbilityCommandResultData(string skillName,
                                                              CommandSource commandSource,
                                                              BattleInfo battleInfo,
                                                              BattleTargetInfo battleTargetInfo,
                                                              uint groupId,
                                                              Tuple<uint, uint> beforeAfterPower,
                                                              Tuple<uint, uint> beforeAfterToughness,
                                                              Tuple<uint, uint> beforeAfterMaxToughness,
                                                              List<SubSkill> activatedAbilitySubSkillList,
                                                              List<SubSkill> deactivatedAbilitySubSkillList)
            : base(skillName, commandSource, battleInfo, battleTargetInfo, groupId, activatedAbilitySubSkillList, deactivatedAbilitySubSkillList)
        {
            this.beforeAfterPower = beforeAfterPower;
            this.beforeAfterToughness = beforeAfterToughness;
            this.beforeAfterMaxToughness = beforeAfterMaxToughness;
        }
    }
}
