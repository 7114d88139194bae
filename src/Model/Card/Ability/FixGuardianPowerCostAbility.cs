using Mana.Model.Card.Ability;
using Mana.Framework.Lozalization;

namespace Mana.Model.Card.Ability
{
    /// <summary>
    /// Battle-user passive ability that exposes a fixed guardian power cost taken from its info.
    /// Silence is not consulted when the cost is read.
    /// </summary>
    public class FixGuardianPowerCostAbility : BattleUserPassiveAbility
    {
        int _fixedGuardianPowerCost; //　固定コスト

        public FixGuardianPowerCostAbility(BattleUserPassiveAbilityInfo abilityInfo, bool isBuiltin) : base(abilityInfo, isBuiltin)
        {
            // The parameter is typed as the base info, but this cast throws InvalidCastException
            // unless a FixGuardianPowerCostAbilityInfo is passed.
            var info = (FixGuardianPowerCostAbilityInfo)abilityInfo;
            _fixedGuardianPowerCost = info.FixedGuardianPowerCost;
        }

        public int FixedGuardianPowerCost
        {
            get
            {
                return _fixedGuardianPowerCost;
            }
        }
    }
}
