using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// Points at a unit to drag: the notice is placed and sized by the position text ("x:, y:, w:, h:")
  /// and plays its arrow, or its no-inside form when the tutorial has no background.
  /// </summary>
  public class TutorialUnitDragParts : AbstractTutorialParts
  {
    [SerializeField]
    private RectTransform _noticeSizeRectTransform;

    [SerializeField]
    private AnimatorHandler _noticeAnimatorHandler;

    private enum _NoticeTrigger
    {
      Normal, NoneInside
    }

    public void Open(string positionText, bool hasBackground)
    {
      MANA_ASSERT.IsFalse(string.IsNullOrEmpty(positionText), Model.Config.ErrorCode.INVALID_PARAMETERS, "TutorialUnitDragParts: position text is null");

      _ChangePartsSizePosition(positionText, CachedTransform, _noticeSizeRectTransform);

      base.Open();
      var trigger = hasBackground ? _NoticeTrigger.Normal.ToString() : _NoticeTrigger.NoneInside.ToString();
      _noticeAnimatorHandler.Play(trigger, false);
    }
  }
}
