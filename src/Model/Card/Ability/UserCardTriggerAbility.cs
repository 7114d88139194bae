/*
 * Trigger ability owned by a card. When fired, it builds a command source from the owner card and
 * this ability's index. It wraps that source in a skill logic command together with the battle
 * info, skill, group id and additional parameter. Its condition is checked against the owner card,
 * with no expiry check like the passive one has.
 */
using Mana.Framework.Lozalization;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;
using Mana.Library;

namespace Mana.Model.Card.Ability
{
  public class UserCardTriggerAbility : TriggerAbilityBase
  {
    #region Method

    public UserCardTriggerAbility(UserCardTriggerAbilityInfo abilityInfo, uint index, bool isBuiltin) : base(abilityInfo, index, isBuiltin)
    {
      AbilityOwnerUserCard = abilityInfo.AbilityOwnerUserCard;
    }
    #endregion


    #region Override Method

    protected override ILogicCommand _Execute(BattleInfo battleInfo, AdditionalSkillParameter additionalSkillParameter, uint groupId = 0)
    {
      var source = CommandSource.BuildUserCardCommandSource(_abilityInfo.AbilityOwnerUserCard, Index);
      ILogicCommand skillCommand = new SkillLogicCommand(new SkillCommandBuildInfo(source, battleInfo, null, Skill, groupId, null, additionalSkillParameter));

      return skillCommand;
    }

    public override bool SatisfiesCondition(BattleInfo battleInfo)
    {
      return _UserCardSatisfiesCondition(battleInfo, Skill.conditionType, AbilityOwnerUserCard);
    }

    public override AbilityBase DeepClone(CloneCache cloneCache)
    {
      UserCardTriggerAbility userCardTriggerAbilityClone = (UserCardTriggerAbility)base.DeepClone(cloneCache);
      // Points the clone at the cached clone of the owner card, so conditions on the clone test
      // the cloned card.
      userCardTriggerAbilityClone.AbilityOwnerUserCard = cloneCache.GetCloneOrCache(AbilityOwnerUserCard);
      return userCardTriggerAbilityClone;
    }
    #endregion


    #region Property

    public UserCard AbilityOwnerUserCard { get; private set; }
    #endregion
  }
}
