/*
 * Base for abilities that fire at a timing. Execute asks CanExecute, builds an additional skill
 * parameter from the timing info, and hands it to the subclass's _Execute to produce a command. It
 * then counts the run. CanExecute needs a matching timing type, a satisfied timing condition where
 * one applies, and an active ability.
 */
using Mana.Framework.Lozalization;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;
using Mana.Model.Battle.Skill.TimingCondition;
using Mana.Model.Battle.Skill.TimingInfo;

namespace Mana.Model.Card.Ability
{
  public abstract class TriggerAbilityBase : AbilityBase
  {
    #region Method

    public TriggerAbilityBase(TriggerAbilityInfoBase abilityInfo, uint index, bool isBuiltin)
        : base(abilityInfo, isBuiltin, abilityInfo.Skill.conditionArgList)
    {
      Skill = abilityInfo.Skill;
      Index = index;
    }
    #endregion


    #region Property

    public uint ExecutedNum { get; private set; }

    public uint Index { get; private set; }

    public BattleSkill Skill { get; private set; }
    #endregion


    #region Override Method

    public override string GetDescription(Localizer localizer)
    {
      return Skill.Description;
    }

    #endregion


    #region Method

    public ILogicCommand Execute(TimingType timingType, BattleInfo battleInfo, uint groupId = 0)
    {
      // Passes no timing info, so any timing condition on the skill goes unchecked.
      return Execute(timingType, battleInfo, null, groupId);
    }

    public ILogicCommand Execute(TimingType timingType, BattleInfo battleInfo, ITimingInfo timingInfo, uint groupId = 0)
    {
      if (!CanExecute(timingType, timingInfo))
      {
        return null;
      }

      // 条件を満たした時だけ追加スキルパラメータを作成する
      AdditionalSkillParameter additionalSkillParameter = new AdditionalSkillParameter(timingInfo);

      ILogicCommand skillCommand = _Execute(battleInfo, additionalSkillParameter, groupId); // コマンド作成処理は内部で分岐
      // Counts each run that passed CanExecute, even when _Execute returned null.
      ExecutedNum++;

      return skillCommand;
    }

    public bool CanExecute(TimingType timingType, ITimingInfo timingInfo = null)
    {
      if (Skill.timingType != timingType)
      {
        return false;
      }

      // タイミング条件文のチェック
      if (Skill.timingArgList != null && Skill.timingArgList.Count > 0 && timingInfo != null)
      {
        ITimingCondition timingCondition = TimingConditionFactory.Build(this, timingInfo);
        if (!timingCondition.SatisfiesCondition())
        {
          return false;
        }
      }

      // 無音中でも出現条件を満たしていない状態での発動はさせない
      return IsActive;
    }
    #endregion
  }
}
