/*
 * Runs a card's battle skill when a matching timing occurs. Execute compares the skill's timing
 * type with the given one. On a match it builds a skill logic command whose source is the owner
 * card and this ability's index, and adds one to ExecutedNum; on a mismatch it returns null.
 * TriggerAbilityInfo only adds the skill to the base ability info.
 */
using System;
using Mana.Framework.Lozalization;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Object;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Card.Ability
{
    public class TriggerAbility : AbilityBase
    {
        /// <summary>
        /// Counts the commands Execute has built, whether or not the caller runs them.
        /// </summary>
        public uint ExecutedNum { get; private set; }

        /// <summary>
        /// This ability's index, handed to the command source together with the owner card.
        /// </summary>
        public uint Index { get; private set; }

        public BattleSkill Skill { get; private set; }

        public TriggerAbility(TriggerAbilityInfo abilityInfo, uint index, bool isBuiltin)
            : base(abilityInfo, isBuiltin)
        {
            Index = index;
            Skill = abilityInfo.Skill;
        }

        protected override ILogicCommand _Execute(BattleInfo battleInfo, uint groupId = 0)
        {
            // The command is built with a null argument in place of any explicit target.
            ILogicCommand command = new SkillLogicCommand(new SkillCommandBuildInfo(CommandSource.BuildUserCardCommandSource(_abilityInfo.AbilityOwenerUserCard, Index), battleInfo, null, Skill, groupId));

            return command;
        }

        public override string GetDescription(Localizer localizer)
        {
            return Skill.Description;
        }

        /// <summary>
        /// Returns null when the timing does not match, so callers must check before using the
        /// result.
        /// </summary>
        public ILogicCommand Execute(TimingType timingType, BattleInfo battleInfo, uint groupId = 0)
        {
            ILogicCommand command = null;
            
            if (CanExecute(timingType))
            {
                command = _Execute(battleInfo, groupId);
                ExecutedNum++;
            }

            return command;
        }

        /// <summary>
        /// Timing is the only test; ExecutedNum does not limit how often the ability runs.
        /// </summary>
        public bool CanExecute(TimingType timingType)
        {
            // 一致しないタイミングなら実行不可
            if (Skill.timingType != timingType)
            {
                return false;
            }

            return true;
        }
    }
    
    
    public class TriggerAbilityInfo : AbilityInfoBase
    {
        public BattleSkill Skill { get; private set; }

        public TriggerAbilityInfo(uint abilityControllerUserId, BattleSkill skill, UserCard abilityOwenerUserCard) 
            : base(abilityControllerUserId, abilityOwenerUserCard)
        {
            Skill = skill;
        }
    }
}
