/*
 * Positions a tap hint from a layout string by moving this part and resizing its inner notice
 * rect. It then activates the part and plays Normal or NoneInside, depending on whether a
 * background is shown.
 */
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// チュートリアルのタップ通知のView
  /// </summary>
  public class TutorialTapParts : AbstractTutorialParts
  {
    [SerializeField]
    private RectTransform _noticeSizeRectTransform;

    [SerializeField]
    private AnimatorHandler _animatorHandler;

    private enum _Trigger
    {
      Normal, NoneInside,
    }

    /// <summary>
    /// Open
    /// </summary>
    /// <param name="positionText">位置を行うデータ</param>
    public void Open(string positionText, bool hasBackground)
    {
      MANA_ASSERT.IsFalse(string.IsNullOrEmpty(positionText), Model.Config.ErrorCode.INVALID_PARAMETERS, "TutorialTapParts: position text is null");

      // Reads only x, y, w, h and anchor_x; missing keys keep current values, except anchor_x,
      // which resets to 0.5.
      _ChangePartsSizePosition(positionText, CachedTransform, _noticeSizeRectTransform);

      base.Open();

      var trigger = hasBackground ? _Trigger.Normal.ToString() : _Trigger.NoneInside.ToString();

      _animatorHandler.Play(trigger, false);
    }
  }
}
