/*
 * Dialog shown when the player lacks gems: it displays the held total and the required amount,
 * shows an extra button object only under Japanese localization, and then opens through the gacha
 * modal base.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Gacha.UI.Modal
{
  public class GemErrorModalWindow : GachaModalWindow
  {
    [SerializeField]
    private Text _totalJemText;
    [SerializeField]
    private Text _needJemText;
    [SerializeField]
    protected GameObject _buttonSCTObject;

    public void Show(uint total, uint need)
    {
      this._buttonSCTObject.SetActive(GameSingleton<LocalizationManager>.Instance.IsJapanese());
      this._UpdateText(total, need);
      base.Show();
    }

    private void _UpdateText(uint total, uint need)
    {
      this._totalJemText.text = total.ToString();
      // Wrapped in rich-text color tags: need 500 renders as "<color=red>500</color>".
      this._needJemText.text = string.Format("<color=red>{0}</color>", (object) need);
    }
  }
}
