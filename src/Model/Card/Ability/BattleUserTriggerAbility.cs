/*
 * Trigger ability owned by a battle user. When executed, it wraps its skill in a SkillLogicCommand
 * whose source is the controlling user, not a card. Its condition goes through
 * _BattleUserSatisfiesCondition, which returns true for every case.
 */
using Mana.Model.Card.Ability;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.ActiveCondition;
using Mana.Framework.Lozalization;
using Mana.Library;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;

namespace Mana.Model.Card.Ability
{
    public class BattleUserTriggerAbility : TriggerAbilityBase
    {
        /// <summary>
        /// Copied from the info once at construction. The field is public and writable, so it can
        /// diverge from the info afterwards.
        /// </summary>
        public bool IsAwake;

        public BattleUserTriggerAbility(BattleUserTriggerAbilityInfo abilityInfo, uint index, bool isBuiltin) 
                                                                : base(abilityInfo, index, isBuiltin)
        {
            IsAwake = abilityInfo.IsAwake;
        }

        protected override ILogicCommand _Execute(BattleInfo battleInfo, 
                                                  AdditionalSkillParameter additionalSkillParameter, 
                                                  uint groupId = 0)
        {
            // The command source is built from the controller's user id, since this ability has no
            // owning card to name.
            var commandSource = CommandSource.BuildBattleUserCommandSource(_abilityInfo.AbilityControllerUserId);
            // Passes this ability's skill, the caller's group id and the additional parameters.
            // The two null slots are left empty for a user-level skill.
            ILogicCommand command = new SkillLogicCommand(
                                            new SkillCommandBuildInfo(
                                                commandSource, 
                                                battleInfo,
                                                null,
                                                this.Skill,
                                                groupId, 
                                                null, 
                                                additionalSkillParameter));
            return command;
        }

        public override bool SatisfiesCondition(BattleInfo battleInfo)
        {
            // The condition type comes from Skill, whereas the passive variants read it from
            // subSkill.
            return _BattleUserSatisfiesCondition(battleInfo, Skill.conditionType, _abilityInfo.AbilityControllerUserId);
        }
    }
}
