/*
 * Checks whether a user may use their guardian power right now. Validate runs three checks in a
 * fixed order: it is this user's turn and main phase, the power is not already used, and the user
 * has enough mana. It returns a failed BattleValidationResult carrying the message key of the
 * first check that fails. The user's state comes from the BattleInfo given to the constructor.
 */
using Mana.Model.Battle;

namespace Mana.Model.Battle.Validator
{
    public class UseGuardianPowerValidator : IBattleValidator
    {
        private uint _userId;
        private BattleTargetInfo _battleTargetInfo;
        private BattleInfo _battleInfo;

        public UseGuardianPowerValidator(uint userId, BattleInfo battleInfo)
        {
            _userId = userId;
            _battleInfo = battleInfo;
        }

        public BattleValidationResult Validate()
        {
            // The order of the checks decides which message the caller sees. A user who is out of
            // turn and also short of mana gets the turn message.
            if (!_IsValidAttackingSide())
            { 
                return new BattleValidationResult(false, "BATTLE_SCENE_NOT_YOUR_TURN"); 
            }
            if (!_IsValidUseNum())
            {
                return new BattleValidationResult(false, "BATTLE_SCENE_ADDITIONAL_HERO_POWER_DESCRIPTION");
            }
            if (!_HasEnoughMana())
            {
                return new BattleValidationResult(false, "BATTLE_SCENE_NOT_ENOUGH_MANA_FOR_USE");
            }
            return new BattleValidationResult(true, "NOT_YET_IMPLEMENTED"); 
        }

        private bool _IsValidAttackingSide()
        {
            // Fails when the attacking side belongs to another user. It also fails when the
            // attacking side has IsBattleStateMainEnd set, even if that side is this user.
            if (_battleInfo.AttackingSide.UserId != _userId)
            {
                return false;
            }
            if (_battleInfo.AttackingSide.IsBattleStateMainEnd)
            {
                return false;
            }
            return true;
        }

        private bool _HasEnoughMana()
        {
            // Looks up the user by id and leaves the mana rule to
            // HasEnoughManaForGuardianPowerUse.
            if (_battleInfo.GetUserByUserId(_userId).HasEnoughManaForGuardianPowerUse())
            {
                return true;
            }
            return false;
        }

        private bool _IsValidUseNum()
        {
            // The use limit is a single flag: once IsHeroPowerUsed is true, every further attempt
            // is rejected.
            return !(_battleInfo.GetUserByUserId(_userId).IsHeroPowerUsed);
        }
    }
}
