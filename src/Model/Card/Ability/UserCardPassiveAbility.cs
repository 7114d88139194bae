/*
 * Base for passive abilities attached to a card. It keeps the owning card and passes power and max
 * life through unchanged unless a subclass overrides the two hooks. It checks its condition
 * against that card. An expired ability never satisfies its condition.
 */
using Mana.Framework.Lozalization;
using Mana.Library;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;

namespace Mana.Model.Card.Ability
{
  public abstract class UserCardPassiveAbility : PassiveAbilityBase
  {
    #region Method

    protected UserCardPassiveAbility(UserCardPassiveAbilityInfo passiveAbilityInfo, bool isBuiltin) : base(passiveAbilityInfo, isBuiltin)
    {
      _abilityOwnerUserCard = passiveAbilityInfo.AbilityOwnerUserCard;
    }


    #region Override Method

    public virtual int GetCalculatedPower(int power)
    {
      return power;
    }

    public virtual int GetCalculatedMaxLife(int maxLife)
    {
      return maxLife;
    }

    public override bool SatisfiesCondition(BattleInfo battleInfo)
    {
      if (IsExpired)
      {
        return false;
      }

      return _UserCardSatisfiesCondition(battleInfo, subSkill.conditionType, _abilityOwnerUserCard);
    }

    public override AbilityBase DeepClone(CloneCache cloneCache)
    {
      UserCardPassiveAbility userCardPassiveAbility = (UserCardPassiveAbility)base.DeepClone(cloneCache);
      // Repoints the clone's owner at the cached clone of the card, so a cloned ability refers to
      // the cloned card, not the original.
      userCardPassiveAbility._abilityOwnerUserCard = cloneCache.GetCloneOrCache(_abilityOwnerUserCard);
      return userCardPassiveAbility;
    }
    #endregion


    #region Field

    protected UserCard _abilityOwnerUserCard;
    #endregion
    #endregion
  }
}
