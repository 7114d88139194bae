using Mana.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// A tutorial text window: placed and sized by the position text ("x:, y:, w:, h:"), it shows the
  /// text and, once its open animation has played, tells OnOpened.
  /// </summary>
  public class TutorialTextParts : AbstractTutorialParts
  {
    [SerializeField]
    private Text _text;

    [SerializeField]
    private RectTransform _windowSizeRectTransform;

    [SerializeField]
    private AnimatorHandler _windowAnimatorHandler;

    private enum _WindowTrigger
    {
      Open
    }

    public string CurrentText
    {
      get { return _text != null ? _text.text : string.Empty; }
    }

    public void Open(string text, string positionText)
    {
      if (!string.IsNullOrEmpty(positionText))
      {
        _ChangePartsSizePosition(positionText, CachedTransform, _windowSizeRectTransform != null ? _windowSizeRectTransform : CachedRectTransform);
      }
      ChangeContents(text, 0);
      base.Open();
      if (_windowAnimatorHandler != null)
      {
        _windowAnimatorHandler.Play(_WindowTrigger.Open.ToString(), OnOpened, false);
      }
      else
      {
        OnOpened();
      }
    }

    /// <summary>
    /// Shows the next text in the open window (the base window has no image, so the id is not used).
    /// </summary>
    public virtual void ChangeContents(string text, uint imageId)
    {
      if (_text != null)
      {
        _text.text = text ?? string.Empty;
      }
    }

    protected virtual void OnOpened()
    {
    }
  }
}
