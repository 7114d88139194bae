/*
 * Dialog that shows a chosen player name and reports either Ok or Cancel, whichever is clicked
 * first after Show; the _isDecided latch, reset by each Show, blocks repeated and opposing clicks.
 */
using Mana.GameComponent.Common.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Gacha.UI.Modal
{
  public class PlayerNameConfirmModalWindow : ModalWindow
  {
    [SerializeField]
    private Text _playerNameText;
    private bool _isDecided;

    public event Action onOkClicked = (Action) (() => { });

    public event Action onCancelClicked = (Action) (() => { });

    public void Show(string playerName)
    {
      this._isDecided = false;
      this._playerNameText.text = playerName;
      base.Show();
    }

    public void OnOkClicked()
    {
      if (this._isDecided)
        return;
      this._isDecided = true;
      this.onOkClicked();
    }

    public void OnCancelClicked()
    {
      if (this._isDecided)
        return;
      this._isDecided = true;
      this.onCancelClicked();
    }

    /// <summary>
    /// Overrides the base hook with an empty body, so this window sets up no back-key behaviour
    /// after opening.
    /// </summary>
    protected override void SetBackKeyAfterOpen()
    {
    }
  }
}
