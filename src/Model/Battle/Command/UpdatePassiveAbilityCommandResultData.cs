/*
 * Holds the result of a passive ability update: before/after pairs for power, current life and max
 * life, plus the sub-skills of abilities that were activated or deactivated in that update. The
 * common command fields go to LogicResultData, with null as its last argument. The fields are
 * readonly references, but the lists behind them can still be changed.
 */
using System.Collections.Generic;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
    public class UpdatePassiveAbilityCommandResultData : LogicResultData
    {
        /// <summary>
        /// Item1 is the power before the update and Item2 the power after it.
        /// </summary>
        public readonly Tuple<uint, uint> beforeAfterPower;
        /// <summary>
        /// This holds current life, not max life; the command fills it from its current-toughness
        /// snapshot, which is taken after the heal.
        /// </summary>
        public readonly Tuple<uint, uint> beforeAfterToughness;
        public readonly Tuple<uint, uint> beforeAfterMaxToughness;
        /// <summary>
        /// Sub-skills of the abilities switched on in this update; the list is empty when none
        /// were.
        /// </summary>
        public readonly List<SubSkill> activatedAbilitySubSkillList;
        /// <summary>
        /// Sub-skills of the abilities switched off in this update; the list is empty when none
        /// were.
        /// </summary>
        public readonly List<SubSkill> deactivatedAbilitySubSkillList;

        public UpdatePassiveAbilityCommandResultData(string skillName, CommandSource commandSource, BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo, uint groupId, Tuple<uint, uint> beforeAfterPower,
            Tuple<uint, uint> beforeAfterToughness, Tuple<uint, uint> beforeAfterMaxToughness, List<SubSkill> activatedAbilitySubSkillList, List<SubSkill> deactivatedAbilitySubSkillList) : base(skillName, commandSource,
            battleInfo, battleTargetInfo, groupId, null)
        {
            this.beforeAfterPower = beforeAfterPower;
            this.beforeAfterToughness = beforeAfterToughness;
            this.beforeAfterMaxToughness = beforeAfterMaxToughness;
            this.activatedAbilitySubSkillList = activatedAbilitySubSkillList;
            this.deactivatedAbilitySubSkillList = deactivatedAbilitySubSkillList;
        }
    }
}
