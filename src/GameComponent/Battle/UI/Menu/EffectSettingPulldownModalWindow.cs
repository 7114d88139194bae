/*
 * Pulldown modal whose item labels are localized texts keyed by EffectSetting names.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Battle.UI.Menu
{
  public class EffectSettingPulldownModalWindow : PulldownYesOrNoModalWindow
  {
    public override string GetTextByItemId(uint id)
    {
      // The id is cast to EffectSetting and appended by its member name. An id that matches no
      // member is appended as its number instead.
      return GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_MENU_EFFECT_SETTING_" + (object) (EffectSetting) id);
    }
  }
}
