/*
 * Tints an Image with one of two serialized colours to match the sibling Toggle's on/off value.
 * Start subscribes to the toggle's change event and also applies the colour once, so the initial
 * value is shown before any change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.ToggleUtil
{
  /// <summary>
  /// トグルのオンオフに合わせて色を変更する
  /// </summary>
  [RequireComponent(typeof(Toggle))]
  public class ToggleColorSwitcher : GameBehaviour
  {
    [SerializeField]
    private Image _image;

    private Toggle _toggle;

    [SerializeField]
    private Color _toggleOnColor = GameColor.GetColorWithAlpha(GameColor.YellowGreen, 0.5f);

    [SerializeField]
    private Color _toggleOffColor = GameColor.GetColorWithAlpha(GameColor.White, 0.5f);

    // 以下メソッド

    /// <summary>
    /// 開始処理
    /// </summary>
    private void Start()
    {
      _toggle = GetComponent<Toggle>();
      _toggle.onValueChanged.AddListener(_OnValueChanged);
      // Applies the current value now, because the listener fires only on later changes.
      _OnValueChanged(_toggle.isOn);
    }

    /// <summary>
    /// トグルの状態が変更されたときに走る処理
    /// </summary>
    private void _OnValueChanged(bool isOn)
    {
      // The image is optional; with none assigned, toggle changes have no visible effect.
      if (_image != null)
      {
        _image.color = _GetColor(isOn);
      }
    }

    /// <summary>
    /// 描画するアイコンの色をオンオフの状態に応じて返す
    /// </summary>
    private Color _GetColor(bool isOn)
    {
      if (isOn)
      {
        return _toggleOnColor;
      }

      return _toggleOffColor;
    }
  }
}
