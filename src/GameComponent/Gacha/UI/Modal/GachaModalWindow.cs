/*
 * Base gacha modal that reports Ok, Cancel and legal clicks through a single touchHandler
 * callback, passing which button was hit. A touchable flag, set when the window finishes opening
 * and cleared on Hide or through Active(false), makes the click handlers drop clicks while the
 * window is not ready.
 */
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using System;

namespace Mana.GameComponent.Gacha.UI.Modal
{
  public class GachaModalWindow : ModalWindow
  {
    /// <summary>
    /// Defaults to a no-op so clicks are harmless before a handler is assigned.
    /// </summary>
    public Action<GachaModalWindow.Button> touchHandler = (Action<GachaModalWindow.Button>) ((button) => { });
    private bool _touchable;

    public GachaModalWindow()
    {
      // Clicks are accepted only once the onOpened event has fired.
      this.onOpened += (Action) (() => this._touchable = true);
    }

    public override void Hide()
    {
      this._touchable = false;
      base.Hide();
    }

    public void Active(bool active)
    {
      this._touchable = active;
    }

    public void OnClickOk()
    {
      if (!this._touchable)
        return;
      this.touchHandler(GachaModalWindow.Button.Ok);
    }

    public void OnClickCancel()
    {
      if (!this._touchable)
        return;
      this.touchHandler(GachaModalWindow.Button.Cancel);
    }

    public void OnClickLeagal()
    {
      if (!this._touchable)
        return;
      this.touchHandler(GachaModalWindow.Button.Leagal);
    }

    public enum Button
    {
      Ok,
      Cancel,
      Leagal,
    }
  }
}
