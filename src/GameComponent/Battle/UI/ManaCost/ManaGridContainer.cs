/*
 * Shows and hides the mana grid, either through the Show and Hide animator triggers or instantly
 * by setting the alpha of its canvas group.
 */
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.ManaCost
{
  [RequireComponent(typeof (AnimatorHandler))]
  public class ManaGridContainer : MonoBehaviour
  {
    [SerializeField]
    private GameObject _manaGrid;
    [SerializeField]
    private AnimatorHandler _animatorHandler;
    [SerializeField]
    private CanvasGroup _canvasGroup;

    private void Awake()
    {
      // Any serialized reference is replaced in Awake by the AnimatorHandler on this object, which
      // RequireComponent guarantees is present.
      this._animatorHandler = this.GetComponent<AnimatorHandler>();
    }

    public void Show()
    {
      this._animatorHandler.Play(ManaGridContainer._Trigger.Show.ToString(), false);
    }

    public void Hide()
    {
      this._animatorHandler.Play(ManaGridContainer._Trigger.Hide.ToString(), false);
    }

    public void ShowWithoutAnimation()
    {
      this._canvasGroup.alpha = 1f;
    }

    public void HideWithoutAnimation()
    {
      // Zero alpha only makes the grid invisible, and the object stays active.
      this._canvasGroup.alpha = 0.0f;
    }

    private enum _Trigger
    {
      Show,
      Hide,
    }
  }
}
