/*
 * Button subclass that, on each pointer click, runs the base click handling, then any
 * onClickHandler subscribers, then plays the common button sound effect.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Sound;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
  public class ThumbnailButton : Button
  {
    public event Action onClickHandler;

    public override void OnPointerClick(PointerEventData eventData)
    {
      base.OnPointerClick(eventData);
      // The event has no default subscriber, so it stays null until something subscribes; the
      // check avoids invoking a null delegate.
      if (this.onClickHandler != null)
        this.onClickHandler();
      TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_button_1", false, null);
    }
  }
}
