/*
 * Places a single notice from a layout string by moving this part's own transform and resizing a
 * separate inner rect. It then activates the part and plays Normal or NoneInside, depending on
 * whether a background is shown. Layout happens before activation.
 */
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// チュートリアル誘導通知のView
  /// </summary>
  public class TutorialNoticeInductionParts : AbstractTutorialParts
  {
    [SerializeField]
    private AnimatorHandler _noticeAnimatorHandler;

    [SerializeField]
    private RectTransform _noticeSizeRectTransform;

    private enum _NoticeTrigger
    {
      Normal, NoneInside,
    }

    /// <summary>
    /// Open
    /// </summary>
    /// <param name="positionText">位置を行うデータ</param>
    public void Open(string positionText, bool hasBackground)
    {
      MANA_ASSERT.IsFalse(string.IsNullOrEmpty(positionText), Model.Config.ErrorCode.INVALID_PARAMETERS, "TutorialNoticeInductionParts: position text is null");

      // Keys missing from the string keep current values, except anchor_x, which resets to 0.5.
      _ChangePartsSizePosition(positionText, CachedTransform, _noticeSizeRectTransform);

      base.Open();

      var trigger = hasBackground ? _NoticeTrigger.Normal.ToString() : _NoticeTrigger.NoneInside.ToString();

      _noticeAnimatorHandler.Play(trigger, false);
    }
  }
}
