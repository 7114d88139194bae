using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// テキストのチュートリアルのView: a text window placed by the step's position data; the navi text part adds a
  /// character image and a tap icon on top of it.
  /// </summary>
  public class TutorialTextParts : AbstractTutorialParts
  {
    [SerializeField]
    private Text _mainText;

    [SerializeField]
    private RectTransform _textSizeRectTransform;

    /// <summary>
    /// The text shown now.
    /// </summary>
    public string Text
    {
      get { return _mainText == null ? string.Empty : _mainText.text; }
    }

    /// <summary>
    /// Open
    /// </summary>
    /// <param name="text">テキスト</param>
    /// <param name="positionText">位置指定データ ("x:0, y:1, w:2, h:3"); empty keeps the current place</param>
    public void Open(string text, string positionText)
    {
      if (!string.IsNullOrEmpty(positionText))
      {
        _ChangePartsSizePosition(positionText, CachedTransform, _textSizeRectTransform != null ? _textSizeRectTransform : (RectTransform)CachedTransform);
      }
      _SetText(text);

      base.Open();
      OnOpened();
    }

    /// <summary>
    /// コンテンツを切り替える: the next text of the same step; the image id is for parts that show one.
    /// </summary>
    /// <param name="text">再生するテキスト</param>
    /// <param name="imageId">切り替える画像のキャラID</param>
    public virtual void ChangeContents(string text, uint imageId)
    {
      _SetText(text);
    }

    /// <summary>
    /// Called once the part is shown.
    /// </summary>
    protected virtual void OnOpened()
    {
    }

    private void _SetText(string text)
    {
      if (_mainText != null)
      {
        _mainText.text = text ?? string.Empty;
      }
    }
  }
}
