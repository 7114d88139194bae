/*
 * Turns a sub skill into a concrete passive ability, one Build for a card and one for a battle
 * user, by switching on the skill type. The stat cases draw power and max life from inclusive
 * ranges in the skill's argument list using the caller's Random. The swap case reads the card's
 * current stats instead. Card skill types not listed fall back to reflection on a class name built
 * from the sub skill, while unlisted user skill types yield null.
 */
using System;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Card.Ability
{
  public class PassiveAbilityFactory
  {
    #region Const

    // {0}に「UserCardBuffAbility」などの文字列が入る
    private const string CLASS_FULL_NAME_FORMAT = "Mana.Model.Card.Ability.{0}Ability";

    // paramList[n]で使えるインデックスの定義
    private const int _POWER_MIN_INDEX = 0;
    private const int _POWER_MAX_INDEX = 1;
    private const int _TOUGHNESS_MIN_INDEX = 2;
    private const int _TOUGHNESS_MAX_INDEX = 3;
    /// <summary>
    /// Reads the guardian cost skill's own argument list, so sharing index 0 with the power minimum
    /// is intended.
    /// </summary>
    private const int _GUARDIAN_POWER_COST_INDEX = 0;

    #endregion


    #region Method

    // UserCardに適応できるアビリティの種類だけ列挙してください
    public static UserCardPassiveAbility Build(uint userId, UserCard targetUserCard, CommandSource commandSource, SubSkill subSkill, bool isBuiltin, Random internalRandom)
    {
      UserCardPassiveAbility builtAbility = null;

      // Used by the marker abilities and the reflection fallback; the stat cases build their own
      // info and leave this unused.
      UserCardPassiveAbilityInfo source = new UserCardPassiveAbilityInfo(userId, subSkill, targetUserCard, commandSource);
      switch (subSkill.skillType)
      {
        // ステータス変化
        case SkillType.ChangeParameter:
        {
          // Random.Next excludes its upper bound, so the +1 makes the maximum reachable: with
          // arguments 1,3,2,2 power is 1, 2 or 3 and max life is always 2. Power is drawn before
          // life, so swapping the lines changes the values a given Random sequence yields.
          int power = internalRandom.Next(subSkill.argList[_POWER_MIN_INDEX], subSkill.argList[_POWER_MAX_INDEX] + 1);
          int maxLife = internalRandom.Next(subSkill.argList[_TOUGHNESS_MIN_INDEX], subSkill.argList[_TOUGHNESS_MAX_INDEX] + 1);
          ChangeParameterAbilityInfo abilityInfo = new ChangeParameterAbilityInfo(userId, subSkill, targetUserCard, commandSource, power, maxLife);
          builtAbility = new ChangeParameterAbility(abilityInfo, isBuiltin);
        }
        break;

        // ステータス固定
        case SkillType.FixedParameter:
        {
          // Same inclusive draws in the same power-then-life order as the change case; only the
          // info and ability types differ.
          int power = internalRandom.Next(subSkill.argList[_POWER_MIN_INDEX], subSkill.argList[_POWER_MAX_INDEX] + 1);
          int maxLife = internalRandom.Next(subSkill.argList[_TOUGHNESS_MIN_INDEX], subSkill.argList[_TOUGHNESS_MAX_INDEX] + 1);
          FixParameterAbilityInfo abilityInfo = new FixParameterAbilityInfo(userId, subSkill, targetUserCard, commandSource, power, maxLife);
          builtAbility = new FixParameterAbility(abilityInfo, isBuiltin);
        }
        break;

        // コア入れ替え
        case SkillType.SwapAtkForHpSkill:
        {
          int maxLife = (int)targetUserCard.GetCurrentLife();  // 入替後Lifeの計算に使う値、0以下になるのでint
          int power = (int)targetUserCard.GetCurrentPower();   // 入替後Powerの計算に使う値
          // Current life goes where the fixed case passes power, and current power where it passes
          // max life; this crossed order is the swap, so life 5 and power 2 become power 5 and max
          // life 2.
          FixParameterAbilityInfo abilityInfo = new FixParameterAbilityInfo(userId, subSkill, targetUserCard, commandSource, maxLife, power);
          builtAbility = new FixParameterAbility(abilityInfo, isBuiltin);
        }
        break;

        // 凍結
        case SkillType.FreezeSkill:
          builtAbility = new FrozenAbility(source, isBuiltin);
          break;

        // 速攻
        case SkillType.HasteSkill:
          builtAbility = new HasteAbility(source, isBuiltin);
          break;

        // ダメージ軽減
        case SkillType.ReduceDamageSkill:
          builtAbility = new ReduceDamageAbility(source, isBuiltin);
          break;

        // 無音
        case SkillType.SilenceSkill:
          builtAbility = new SilenceAbility(source, isBuiltin);
          break;

        // ステルス
        case SkillType.StealthSkill:
          builtAbility = new StealthAbility(source, isBuiltin);
          break;

        // 挑発
        case SkillType.TauntSkill:
          builtAbility = new TauntAbility(source, isBuiltin);
          break;

        // 不滅
        case SkillType.IndestructibleSkill:
          builtAbility = new IndestructibleAbility(source, isBuiltin);
          break;

        // 必殺
        case SkillType.UnblockableSkill:
          builtAbility = new UnblockableAbility(source, isBuiltin);
          break;

        // 根性
        case SkillType.GutsSkill:
          builtAbility = new GutsAbility(source, isBuiltin);
          break;

        // 回避
        case SkillType.UnattackableSkill:
          builtAbility = new UnattackableAbility(source, isBuiltin);
          break;

        // バリア
        case SkillType.BarrierSkill:
          builtAbility = new BarrierAbility(source, isBuiltin);
          break;

        default:
        {
          // The name comes from the sub skill's ToString, not from its skill type, so that text
          // plus the Ability suffix must match a class in this namespace.
          string className = string.Format(CLASS_FULL_NAME_FORMAT, subSkill.ToString());
          // Without an assembly name, GetType searches only the calling assembly and the core
          // library; a class it finds also needs a constructor taking the info, the flag and the
          // Random.
          var type = Type.GetType(className);
          if (type == null)
          {
            throw new NotImplementedException(className);
          }

          // Type.GetType()では型情報のみしか得ることができないので、インスタンスにしてから代入する
          builtAbility = (UserCardPassiveAbility)Activator.CreateInstance(type, source, isBuiltin, internalRandom);
        }
        break;
      }   // end case SubSkill

      return builtAbility;
    }

    // Userに適応できるアビリティの種類だけ列挙してください
    public static BattleUserPassiveAbility Build(uint userId, CommandSource commandSource, SubSkill subSkill, bool isBuiltin, Random internalRandom)
    {
      BattleUserPassiveAbility builtAbility = null;

      // Only the guardian power cost type is handled; any other type returns null instead of
      // throwing as the card version does.
      switch (subSkill.skillType)
      {
        // 賢者の呪い
        case SkillType.FixGuardianPowerCostSkill:
          // The cost is used as given, with no random draw, so internalRandom goes unused here.
          FixGuardianPowerCostAbilityInfo abilityInfo = new FixGuardianPowerCostAbilityInfo(userId, subSkill, commandSource, subSkill.argList[_GUARDIAN_POWER_COST_INDEX]);
          builtAbility = new FixGuardianPowerCostAbility(abilityInfo, isBuiltin);
          break;
      }   // end case SubSkill

      return builtAbility;
    }
    #endregion
  }
}
