/*
 * Trigger ability info that also records the card owning the ability.
 */
using Mana.Model.Battle.Skill;

namespace Mana.Model.Card.Ability
{
  public partial class UserCardTriggerAbilityInfo : TriggerAbilityInfoBase
  {
    #region Method

    public UserCardTriggerAbilityInfo(uint abilityControllerUserId, BattleSkill skill, UserCard abilityOwnerUserCard) : base(abilityControllerUserId, skill)
    {
      AbilityOwnerUserCard = abilityOwnerUserCard;
    }
    #endregion
  }
}
