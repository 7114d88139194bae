/*
 * Fades the mana icons in through the Show trigger or sets their canvas group alpha directly. The
 * only hide is the instant alpha change.
 */
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.ManaCost
{
  [RequireComponent(typeof (AnimatorHandler))]
  public class ManaIconContainer : GameBehaviour
  {
    private AnimatorHandler _animatorHandler;
    [SerializeField]
    private CanvasGroup _canvasGroup;

    private void Awake()
    {
      this._animatorHandler = this.GetComponent<AnimatorHandler>();
    }

    public void Show()
    {
      this._animatorHandler.Play(ManaIconContainer._Trigger.Show.ToString(), false);
    }

    public void ShowWithoutAnimation()
    {
      this._canvasGroup.alpha = 1f;
    }

    public void HideWithoutAnimation()
    {
      // Hiding sets alpha to 0 and leaves the object active, so ShowWithoutAnimation restores it
      // by alpha alone.
      this._canvasGroup.alpha = 0.0f;
    }

    private enum _Trigger
    {
      Show,
    }
  }
}
