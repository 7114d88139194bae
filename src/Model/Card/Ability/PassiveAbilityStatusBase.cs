/*
 * Abstract base for passive ability status objects, adding nothing to AbilityStatusBase.
 */
namespace Mana.Model.Card.Ability
{
  public abstract class PassiveAbilityStatusBase : AbilityStatusBase
  {
    #region Method

    protected PassiveAbilityStatusBase()
    {
    }
    #endregion
  }
}
