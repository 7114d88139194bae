/*
 * Passive card ability that caps incoming damage. Any hit at or above a threshold is replaced by a
 * fixed value, except while silenced. Both numbers come from the sub-skill's argument list.
 */
using Mana.Model.Card.Ability;
using Mana.Framework.Lozalization;

namespace Mana.Model.Card.Ability
{
    public class BarrierAbility : UserCardPassiveAbility
    {
        int _threasholdBarrierDamageValue;  //　防壁の閾値
        int _barrierDamageValue;  //　軽減後ダメージ
        const int _THREASHOLD_BARRIER_DAMAGE_VALUE_INDEX = 0;
        const int _BARRIER_DAMAGE_VALUE_INDEX = 1;

        public BarrierAbility(UserCardPassiveAbilityInfo abilityInfo, bool isBuiltin) : base(abilityInfo, isBuiltin)
        {
            // Argument 0 is the threshold and argument 1 the replacement damage. An argument list
            // with fewer than two entries throws here.
            _threasholdBarrierDamageValue = abilityInfo.SubSkill.argList[_THREASHOLD_BARRIER_DAMAGE_VALUE_INDEX];
            _barrierDamageValue = abilityInfo.SubSkill.argList[_BARRIER_DAMAGE_VALUE_INDEX];
        }

        public int BarrierDamage(int damage)
        {
            if (IsSilenced) { return damage; }
            // For example, with threshold 3 and barrier value 1, damage 5 becomes 1 and damage 2
            // stays 2.
            if (damage >= _threasholdBarrierDamageValue)
            { 
                return _barrierDamageValue;
            }
            return damage;
        }
        
        public override string GetDescription(Localizer localizer)
        {
            return localizer.GetText("SKILL_BARRIER", _threasholdBarrierDamageValue, _barrierDamageValue);
        }
    }
}
