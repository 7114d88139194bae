/*
 * Holds the sub skill behind a passive ability and records where the ability came from. It does
 * this only when the skill's timing is AuraCheck and a command source is given, storing the
 * trigger index plus the source card or source user id, chosen by source type. Otherwise these
 * keep their defaults of null and 0.
 */
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Card.Ability
{
  public abstract class PassiveAbilityInfoBase : AbilityInfoBase
  {
    #region Method

    public PassiveAbilityInfoBase(uint abilityControllerUserId, SubSkill subSkill, CommandSource source) : base(abilityControllerUserId)
    {
      SubSkill = subSkill;

      // AuraCheckの場合ソースをセットする
      if (source != null && SubSkill.timingType == TimingType.AuraCheck)
      {
        TriggerAbilityIndex = source.triggerAbilityIndex;
        if (source.sourceType == CommandSource.SourceType.UserCard)
        {
          AbilitySourceUserCard = source.userCard;
        }
        else if (source.sourceType == CommandSource.SourceType.BattleUserAbility)
        {
          AbilitySourceUserId = source.userId;
        }
      }
    }
    #endregion


    #region Property

    public UserCard AbilitySourceUserCard { get; private set; }

    /// <summary>
    /// Nullable so that having no user source is distinct from user id 0.
    /// </summary>
    public uint? AbilitySourceUserId { get; private set; }

    public uint TriggerAbilityIndex { get; private set; }

    public SubSkill SubSkill { get; private set; }

    #endregion
  }
}
