/*
 * Tab whose look follows its on state: while selected it uses the disabled color, shows its arrow
 * and disables its button. It clears the touch guard before the base handles a click.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.TouchGuard;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Gacha.UI
{
  public class RarityTab : Tab
  {
    [SerializeField]
    private Color _normalColor;
    [SerializeField]
    private Color _disabledColor;
    [SerializeField]
    private Image _targetImage;
    [SerializeField]
    private GameObject _arrowImageObject;
    [SerializeField]
    private PatternButton _patternButton;

    public override void OnTabClick()
    {
      GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
      base.OnTabClick();
    }

    public void UpdateView()
    {
      ((Graphic) this._targetImage).color = !this.IsOn ? this._normalColor : this._disabledColor;
      this._arrowImageObject.SetActive(this.IsOn);
      this._patternButton.SetButtonEnabled(!this.IsOn);
    }

    protected override void _OnValueChanged(Tab tab)
    {
      // The base runs first, so IsOn already holds the new state when the view updates.
      base._OnValueChanged(tab);
      this.UpdateView();
    }
  }
}
