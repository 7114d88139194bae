/*
 * Passive card ability that replaces power and/or max life with fixed values, where -1 leaves that
 * stat unchanged. When the ability is added, fixing max life also restores the owner card's life
 * to full. The description picks its localized key by which stats are fixed.
 */
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Framework.Lozalization;
using System;

namespace Mana.Model.Card.Ability
{
    public class FixParameterAbility : UserCardPassiveAbility
    {
        /// <summary>
        /// A value of -1 marks a stat that this ability does not fix.
        /// </summary>
        private const int _NO_PARAM = -1;
        int _FixedAttack;
        int _FixedMaxLife;

        public FixParameterAbility(FixParameterAbilityInfo abilityInfo, bool isBuiltin = false) : base(abilityInfo, isBuiltin)
        {
            _FixedAttack = abilityInfo.FixedPower;
            _FixedMaxLife = abilityInfo.FixedMaxLife;
        }

        public override int GetCalculatedPower(int power)
        {
            // For example, a fixed attack of 3 turns any incoming power into 3, while -1 passes
            // the incoming power through.
            if (IsSilenced || _FixedAttack == _NO_PARAM) { return power; }
            return _FixedAttack;
        }

        public override int GetCalculatedMaxLife(int maxLife)
        {
            if (IsSilenced || _FixedMaxLife == _NO_PARAM) { return maxLife; }
            return _FixedMaxLife;
        }

        public override string GetDescription(Localizer localizer)
        {
            // For example, fixed attack 3 with max life -1 uses SKILL_FIX_ATK_PARAMETER with the
            // argument 3.
            if (_FixedAttack >= 0 && _FixedMaxLife >= 0)
            {
                return localizer.GetText("SKILL_FIX_ATK_AND_HP_PARAMETER", _FixedAttack, _FixedMaxLife);
            }
            if (_FixedAttack >= 0 && _FixedMaxLife == _NO_PARAM)
            {
                return localizer.GetText("SKILL_FIX_ATK_PARAMETER", _FixedAttack);
            }
            if (_FixedAttack == _NO_PARAM && _FixedMaxLife >= 0)
            {
                return localizer.GetText("SKILL_FIX_HP_PARAMETER", _FixedMaxLife);
            }

            // Reached when both values are -1 or when either is a negative other than -1.
            throw new Exception(string.Format("Undefined key. _FixedAttack:{0}, _FixedMaxLife:{1}", _FixedAttack, _FixedMaxLife));
        }

        public override void OnAdded()
        {
            // Fully restores life only when max life is fixed. Power-only fixes leave life
            // untouched.
            if (_FixedMaxLife == _NO_PARAM) { return; }
            _abilityInfo.AbilityOwnerUserCard.FullyRecoverLife();
        }
    }
}
