/*
 * Trigger ability info for a battle user that adds an awake flag, false by default, which
 * BattleUserTriggerAbility copies at construction.
 */
using Mana.Model.Battle.Skill;
using Mana.Library;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Model.Battle.Skill.ActiveCondition;

namespace Mana.Model.Card.Ability
{
    public class BattleUserTriggerAbilityInfo : TriggerAbilityInfoBase
    {

        public BattleUserTriggerAbilityInfo(uint abilityControllerUserId, BattleSkill skill, bool isAwake = false) : base(abilityControllerUserId, skill)
        {
            IsAwake = isAwake;
        }

        public bool IsAwake { get; private set; }
    }
}
