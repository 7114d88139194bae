/*
 * Trigger ability info that adds the battle skill to the controlling user id kept by the base
 * class.
 */
using Mana.Model.Battle.Skill;

namespace Mana.Model.Card.Ability
{
  public abstract class TriggerAbilityInfoBase : AbilityInfoBase
  {
    #region Method

    public TriggerAbilityInfoBase(uint abilityControllerUserId, BattleSkill skill) : base(abilityControllerUserId)
    {
      Skill = skill;
    }
    #endregion


    #region Property

    public BattleSkill Skill { get; private set; }
    #endregion
  }
}
