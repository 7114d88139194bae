/*
 * Menu button that toggles a modal GameObject and can turn its own 3D Collider on or off.
 */
using Mana.GameComponent.Common.UI;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.Menu
{
  public class MenuButton : GameBehaviour
  {
    [SerializeField]
    private GameObject _menuModalGameObject;
    private bool _isInitialized;
    /// <summary>
    /// Tracks what _EnableModal last set, so ToggleModal flips this flag rather than reading
    /// whether the modal is active.
    /// </summary>
    private bool _isShowing;

    public void Initialize()
    {
      if (this._isInitialized)
        return;
    }

    public void EnableButton(bool isEnable)
    {
      this.GetComponent<Collider>().enabled = isEnable;
    }

    public void ToggleModal()
    {
      this._EnableModal(!this._isShowing);
    }

    public void HideModal()
    {
      this._EnableModal(false);
    }

    /// <summary>
    /// The flag and the modal's active state are always set together here.
    /// </summary>
    private void _EnableModal(bool isEnable)
    {
      this._isShowing = isEnable;
      this._menuModalGameObject.SetActive(isEnable);
    }
  }
}
