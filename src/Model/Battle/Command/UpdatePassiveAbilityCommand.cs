/*
 * Recomputes which passive abilities on one card are active and reports how its stats changed. The
 * command first reads power, current life and max life. It then builds a passive ability status
 * from the battle state, applies it and removes expired abilities. Next it heals by any drop in
 * max life and reads the stats again. The result carries before/after pairs for each stat and the
 * sub-skills of the abilities that were just switched on or off, which triggers can use. The steps
 * run in a fixed order: the status must be built before it is applied, and the after values are
 * read only once toggling, removal and healing are done.
 */
using System;
using System.Linq;
using Mana.Model.Battle.Object;
using Mana.Model.Card;
using Mana.Model.Card.Ability;

namespace Mana.Model.Battle.Command
{
    public class UpdatePassiveAbilityCommand : LogicCommandBase
    {
        /// <summary>
        /// The card whose abilities are re-evaluated, taken from the command source when the
        /// command is built.
        /// </summary>
        private readonly UserCard _userCard;

        public UpdatePassiveAbilityCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            _userCard = commandBuildInfo.CommandSource.userCard;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // These snapshots are taken before any ability is toggled, so the result can report a
            // true before/after pair for each stat.
            var beforeMaxToughness = _userCard.GetCurrentMaxLife();
            var beforePower = _userCard.GetCurrentPower();
            var beforeCurrentToughness = _userCard.GetCurrentLife();
            
            // UpdateStatus flips the flags but leaves the ready lists filled, which is why the
            // same status object can still be read further down to build the trigger lists.
            var passiveAbilityStatus = _userCard.CreatePassiveAbilityStatus(_battleInfo);
            passiveAbilityStatus.UpdateStatus();

            // Removal happens after toggling, so the after values read below reflect both the
            // toggled and the removed abilities.
            _userCard.RemoveExpiredAbility();

            // The uint difference is cast to int before it is clamped. If max life goes from 5 to
            // 3, the heal is 2. If it goes from 3 to 5, the difference wraps to a huge uint, casts
            // to -2, and Max turns it into 0, so no heal is applied.
            var afterMaxToughness = _userCard.GetCurrentMaxLife();
            // 最大HPが減少した時は、現在のHPが(最大HP - 増減値)を超えてはならないので、Healをして調整する
            _userCard.ApplyHeal((uint) Math.Max(0, (int) (beforeMaxToughness - afterMaxToughness)));
            
            // These are read after the heal, so afterCurrentToughness already includes the
            // adjustment.
            var afterPower = _userCard.GetCurrentPower();
            var afterCurrentToughness = _userCard.GetCurrentLife();
            
            // Item1 holds the value before the update and Item2 the value after it.
            var beforeAfterPower = new UniRx.Tuple<uint, uint>(beforePower, afterPower);
            var beforeAfterCurrentToughness = new UniRx.Tuple<uint, uint>(beforeCurrentToughness, afterCurrentToughness);
            var beforeAfterMaxToughness = new UniRx.Tuple<uint, uint>(beforeMaxToughness, afterMaxToughness);
            
            // トリガー発動用の効果を取得する
            var activatedSubSkillList = passiveAbilityStatus.ReadyToActivateAbilityList.Select((PassiveAbility ability) => ability.subSkill).ToList();
            var deactivatedSubSkillList = passiveAbilityStatus.ReadyToDeactivateAbilityList.Select((PassiveAbility ability) => ability.subSkill).ToList();
        
            // The result data passes on the base command fields unchanged alongside the stat pairs
            // and the two sub-skill lists.
            LogicResultData logicResultData =
                new UpdatePassiveAbilityCommandResultData(_commandName, _commandSource, _battleInfo, _battleTargetInfo, _groupId, beforeAfterPower, beforeAfterCurrentToughness, beforeAfterMaxToughness, activatedSubSkillList, deactivatedSubSkillList);

            return new LogicCommandResultInfo(logicResultData, false);
        }
    }
}
