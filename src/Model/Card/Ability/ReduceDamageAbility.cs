/*
 * Passive ability that lowers damage by a fixed amount taken from the sub skill's first argument,
 * and shows that amount in its description.
 */
using Mana.Framework.Lozalization;
using Mana.Model.Battle.Command;

namespace Mana.Model.Card.Ability
{
  public class ReduceDamageAbility : UserCardPassiveAbility
  {
    #region Method

    public ReduceDamageAbility(UserCardPassiveAbilityInfo abilityInfo, bool isBuiltin) : base(abilityInfo, isBuiltin)
    {
      _reduceValue = abilityInfo.SubSkill.argList[0];
    }

    public int GetReduceValue()
    {
      return _reduceValue;
    }

    /// <summary>
    /// Subtracts the amount and clamps at zero: with a reduction of 3, damage 5 becomes 2 and
    /// damage 2 becomes 0.
    /// </summary>
    public int ReducedDamage(int damage)
    {
      if (IsSilenced)
      {
        // 無音中は軽減出来ないので、元のダメージを返す
        return damage;
      }

      int result = damage - _reduceValue;
      if (result < 0)
      {
        result = 0;
      }

      return result;
    }
    #endregion


    #region Override Method

    public override string GetDescription(Localizer localizer)
    {
      return localizer.GetText("SKILL_REDUCE_DAMAGE", _reduceValue);
    }
    #endregion


    #region Field

    private int _reduceValue;
    #endregion
  }
}
