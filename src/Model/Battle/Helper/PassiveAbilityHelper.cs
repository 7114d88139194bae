/*
 * Maps a passive ability kind to the matching UserCard query, so a caller holding a kind as a
 * number can ask one method instead of choosing among the unit's Has methods. HasPassiveAbility
 * switches on the enum and forwards to the unit's own check.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.Helper
{
    /// <summary>
    /// Tells whether a unit has a passive ability of a kind; the kinds are the ids that ability
    /// conditions name in master data (0 is none).
    /// </summary>
    public static class PassiveAbilityHelper
    {
        public enum PassiveAbilityType
        {
            None = 0,
            Haste = 1,
            Taunt = 2,
            Stealth = 3,
            Barrier = 4,
            ReduceDamage = 5,
            Frozen = 6,
            Indestructible = 7,
            Unblockable = 8,
            Guts = 9,
            Unattackable = 10,
        }

        /// <summary>
        /// Each named kind except None asks the unit directly, so the answer reflects whatever the
        /// unit reports at the time of the call.
        /// </summary>
        public static bool HasPassiveAbility(UserCard userCard, PassiveAbilityType type)
        {
            switch (type)
            {
                case PassiveAbilityType.Haste: return userCard.HasHaste();
                case PassiveAbilityType.Taunt: return userCard.HasTaunt();
                case PassiveAbilityType.Stealth: return userCard.HasStealth();
                case PassiveAbilityType.Barrier: return userCard.HasBarrier();
                case PassiveAbilityType.ReduceDamage: return userCard.HasReduceDamage();
                case PassiveAbilityType.Frozen: return userCard.HasFrozen();
                case PassiveAbilityType.Indestructible: return userCard.HasIndestructible();
                case PassiveAbilityType.Unblockable: return userCard.HasUnblockable();
                case PassiveAbilityType.Guts: return userCard.HasGuts();
                case PassiveAbilityType.Unattackable: return userCard.HasUnattackable();
                // None, and any number cast to the enum that names no member (for example 11),
                // lands here and reads as not having the ability.
                default: return false;
            }
        }
    }
}
