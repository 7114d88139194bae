/*
 * Toggle state for a thumbnail button: ChangeToggle stores the on state, then, if an
 * AnimatorHandler sits on the same object, plays the ToOn or ToOff animation and the common button
 * sound.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Gacha.UI
{
  public class ThumbnailButtonAnimation : GameBehaviour
  {
    protected AnimatorHandler _buttonAnimatorHandler;

    public bool IsOn { get; private set; }

    private void Awake()
    {
      // Fetched in Awake and may be null, in which case ChangeToggle changes only IsOn.
      this._buttonAnimatorHandler = this.GetComponent<AnimatorHandler>();
    }

    public void ChangeToggle(bool isOn)
    {
      this.IsOn = isOn;
      if (!((UnityEngine.Object) this._buttonAnimatorHandler != (UnityEngine.Object) null))
        return;
      ThumbnailButtonAnimation.Trigger trigger = !this.IsOn ? ThumbnailButtonAnimation.Trigger.ToOff : ThumbnailButtonAnimation.Trigger.ToOn;
      // The string passed to Play is the enum member name, ToOn or ToOff.
      this._buttonAnimatorHandler.Play(trigger.ToString(), false);
      TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_button_1", false);
    }

    public void ClickToggleButton()
    {
      // Flips the current state.
      this.ChangeToggle(!this.IsOn);
    }

    private enum Trigger
    {
      ToOn,
      ToOff,
    }
  }
}
