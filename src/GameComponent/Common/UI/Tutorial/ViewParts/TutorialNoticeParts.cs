/*
 * Lays out a notice from a layout string, moving this part and resizing its inner rect, then plays
 * an arrow animation named by the caller. When no background is shown, the known arrow triggers
 * are swapped for their NoneInside variants. Both strings are asserted non-empty before anything
 * changes.
 */
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// チュートリアルの通知のView
  /// </summary>
  public class TutorialNoticeParts : AbstractTutorialParts
  {
    [SerializeField]
    private AnimatorHandler _noticeAnimatorHandler;

    [SerializeField]
    private RectTransform _noticeSizeRectTransform;

    private enum _NoticeTrigger
    {
      NoneArrow, BottomArrow, TopArrow, NoneArrowNoneInside, BottomArrowNoneInside, TopArrowNoneInside
    }

    /// <summary>
    /// Open
    /// </summary>
    /// <param name="positionText">位置を行うデータ</param>
    public void Open(string positionText, string animationText, bool hasBackground)
    {
      MANA_ASSERT.IsFalse(string.IsNullOrEmpty(positionText), Model.Config.ErrorCode.INVALID_PARAMETERS, "TutorialNoticeParts: position text is null");
      MANA_ASSERT.IsFalse(string.IsNullOrEmpty(animationText), Model.Config.ErrorCode.INVALID_PARAMETERS, "TutorialNoticeParts: animation text is null");

      _ChangePartsSizePosition(positionText, CachedTransform, _noticeSizeRectTransform);

      base.Open();
      var trigger = _ConvertAnimationText(animationText, hasBackground);
      _noticeAnimatorHandler.Play(trigger, false);
    }

    private string _ConvertAnimationText(string originalAnimationText, bool hasBackground)
    {
      // With a background, the caller's trigger is used exactly as given.
      if (hasBackground)
      {
        return originalAnimationText;
      }

      // Only NoneArrow, BottomArrow and TopArrow are mapped. For example, without a background
      // "TopArrow" becomes "TopArrowNoneInside", while any other name passes through unchanged.
      if (_NoticeTrigger.NoneArrow.ToString().Equals(originalAnimationText))
      {
        return _NoticeTrigger.NoneArrowNoneInside.ToString();
      }
      else if (_NoticeTrigger.BottomArrow.ToString().Equals(originalAnimationText))
      {
        return _NoticeTrigger.BottomArrowNoneInside.ToString();
      }
      else if (_NoticeTrigger.TopArrow.ToString().Equals(originalAnimationText))
      {
        return _NoticeTrigger.TopArrowNoneInside.ToString();
      }

      return originalAnimationText;
    }
  }
}
