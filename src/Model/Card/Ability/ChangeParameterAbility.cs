/*
 * Passive card ability that adds fixed deltas to power and max life, clamping each result at zero
 * and doing nothing while silenced. When the ability is added, a negative max-life delta is also
 * dealt to the owner card as damage. The description formats the two deltas with explicit signs.
 */
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Framework.Lozalization;
using UnityEngine;

namespace Mana.Model.Card.Ability
{
    public class ChangeParameterAbility : UserCardPassiveAbility
    {
        int _addedPower;
        int _addedMaxLife;

        public ChangeParameterAbility(ChangeParameterAbilityInfo abilityInfo, bool isBuiltin = false) : base(abilityInfo, isBuiltin)
        {
            _addedPower = abilityInfo.AddedPower;
            _addedMaxLife = abilityInfo.AddedMaxLife;
        }

        public override int GetCalculatedPower(int power)
        {
            if (IsSilenced) { return power; }
            // For example, power 2 with a delta of -3 gives -1, which is clamped to 0.
            int calcedPower = power + _addedPower;
            if (calcedPower < 0)
            {
                calcedPower = 0;
            }
            return calcedPower;
        }

        public override int GetCalculatedMaxLife(int maxLife)
        {
            if (IsSilenced) { return maxLife; }
            int calculatedAddedMaxLife = _addedMaxLife;
            // For example, max life 3 with a delta of -5 gives -2, which the check below clamps to
            // 0.
            maxLife = maxLife + calculatedAddedMaxLife;
            //　最大体力が0を下回る場合は0にする
            if (maxLife < 0)
            {
                maxLife = 0;
            }
            return maxLife;

        }

        public override string GetDescription(Localizer localizer)
        {
            // The sign decides the format: negative values already carry "-", so only non-negative
            // ones get "+". Zero counts as non-negative, so -1 and 0 render as "ATK-1/HP+0".
            if (_addedPower < 0 && _addedMaxLife < 0)
            {
                return string.Format("ATK{0}/HP{1}", _addedPower, _addedMaxLife);
            }
            if (_addedPower < 0 && _addedMaxLife >= 0)
            {
                return string.Format("ATK{0}/HP+{1}", _addedPower, _addedMaxLife);
            }
            if (_addedPower >= 0 && _addedMaxLife < 0)
            {
                return string.Format("ATK+{0}/HP{1}", _addedPower, _addedMaxLife);
            }
            return string.Format("ATK+{0}/HP+{1}", _addedPower, _addedMaxLife);
        }

        public bool HasParameterDiff()
        {
            // True when either delta is non-zero.
            return (_addedPower != 0 || _addedMaxLife != 0);
        }

        public override void OnAdded()
        {
            if (_addedMaxLife < 0)
            {
                // A reduction in max life is also dealt as damage. For example, a delta of -2
                // applies 2 damage to the owner card, passing false as the second argument.
                _abilityInfo.AbilityOwnerUserCard.ApplyDamage((uint)Mathf.Abs(_addedMaxLife), false);
            }
        }
    }
}
