/*
 * Passive ability info that also records the card owning the ability, set after the base has
 * stored the sub skill and any aura source.
 */
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Card.Ability
{
  public partial class UserCardPassiveAbilityInfo : PassiveAbilityInfoBase
  {
    #region Method

    public UserCardPassiveAbilityInfo(uint abilityControllerUserId, SubSkill subSkill, UserCard abilityOwnerUserCard, CommandSource source) :
      base(abilityControllerUserId, subSkill, source)
    {
      AbilityOwnerUserCard = abilityOwnerUserCard;
    }
    #endregion
  }
}
