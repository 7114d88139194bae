/*
 * Confirmation modal that raises its OK or cancel event when the buttons call the click methods.
 */
using Mana.GameComponent.Common.UI;
using System;

namespace Mana.GameComponent.Battle.UI.Menu
{
  public class BattleConfirmModalWindow : ModalWindow
  {
    /// <summary>
    /// Both events start with an empty handler, so raising them with no subscriber does not hit
    /// null.
    /// </summary>
    public event Action onOkClicked = (Action) (() => { });

    public event Action onCancelClicked = (Action) (() => { });

    public void ClickOkButton()
    {
      this.onOkClicked();
    }

    public void ClickCancelButton()
    {
      this.onCancelClicked();
    }
  }
}
