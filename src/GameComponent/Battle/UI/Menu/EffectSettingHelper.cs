/*
 * Maps the effect setting to the effects that play: summon skill effects only under ALL, other
 * skill effects under ALL or NOT_IN_SUMMON.
 */
namespace Mana.GameComponent.Battle.UI.Menu
{
  public class EffectSettingHelper
  {
    public static bool ShouldPlaySummonSkillEffect(EffectSetting effectSetting)
    {
      if (effectSetting == EffectSetting.ALL)
        return true;
      return false;
    }

    public static bool ShouldPlaySkillEffect(EffectSetting effectSetting)
    {
      // Any other setting value returns false.
      if (effectSetting == EffectSetting.ALL || effectSetting == EffectSetting.NOT_IN_SUMMON)
        return true;
      return false;
    }
  }
}
