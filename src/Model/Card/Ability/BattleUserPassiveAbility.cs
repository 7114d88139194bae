/*
 * Passive ability held by a battle user rather than a card. Its condition checks expiry first and
 * then the battle-user condition.
 */
using Mana.Model.Card.Ability;
using Mana.Model.Battle;
using Mana.Framework.Lozalization;

namespace Mana.Model.Card.Ability
{
    public abstract class BattleUserPassiveAbility : PassiveAbilityBase
    {
        protected BattleUserPassiveAbility(BattleUserPassiveAbilityInfo passiveAbilityInfo, bool isBuiltin) : base(passiveAbilityInfo, isBuiltin)
        {
        }

        public override string GetDescription(Localizer localizer) { return "No Description"; }

        public override bool SatisfiesCondition(BattleInfo battleInfo)
        {
            // Because _BattleUserSatisfiesCondition returns true, expiry is the only thing that
            // can make this false.
            if (IsExpired) { return false; }
            return _BattleUserSatisfiesCondition(battleInfo, subSkill.conditionType, _abilityInfo.AbilityControllerUserId);
        }
   }
}
