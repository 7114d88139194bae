/*
 * Abstract base for trigger ability status objects, adding nothing to AbilityStatusBase.
 */
namespace Mana.Model.Card.Ability
{
  public abstract class TriggerAbilityStatusBase : AbilityStatusBase
  {
    #region Method

    protected TriggerAbilityStatusBase()
    {
    }
    #endregion
  }
}
