/*
 * Opens a drag hint that takes no layout string and leaves positions unchanged. It plays the same
 * trigger on both the start and end notices: Normal when a background is shown, NoneInside
 * otherwise.
 */
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// チュートリアルのドラッグ通知のView
  /// </summary>
  public class TutorialHandCardGuardianDragParts : AbstractTutorialParts
  {

    private enum _NoticeTrigger
    {
      Normal, NoneInside,
    }

    [SerializeField]
    private AnimatorHandler _startNoticeAnimatorHandler;

    [SerializeField]
    private AnimatorHandler _endNoticeAnimatorHandler;



    /// <summary>
    /// Open
    /// </summary>
    public void Open(bool hasBackground)
    {
      base.Open();
      var animationText = hasBackground ? _NoticeTrigger.Normal.ToString() : _NoticeTrigger.NoneInside.ToString();
      _startNoticeAnimatorHandler.Play(animationText, false);
      _endNoticeAnimatorHandler.Play(animationText, false);
    }

  }
}
