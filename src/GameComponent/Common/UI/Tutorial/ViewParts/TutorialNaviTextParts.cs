/*
 * Extends the text tutorial part with a navigation character image and a tap icon. An image id of
 * zero keeps the current character texture, so text can change without touching the portrait. When
 * contents change while the part is open, the tap icon plays Pressed and then reappears with its
 * Open animation. On Close it plays Pressed and is then hidden.
 */
using Mana.Library.Animation;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// ナビ付きテキストのチュートリアルのView
  /// </summary>
  public class TutorialNaviTextParts : TutorialTextParts
  {
    [SerializeField]
    private RawImage _naviImage;

    [SerializeField]
    private GameObject _tapIconObject;

    [SerializeField]
    private AnimatorHandler _tapIconAnimatorHandler;

    private enum _IconTrigger
    {
      Open,
      Pressed
    }

    /// <summary>
    /// Open
    /// </summary>
    /// <param name="text">テキスト</param>
    /// <param name="positionText">位置指定データ</param>
    /// <param name="imageId">表示する画像のキャラID</param>
    public void Open(string text, string positionText, uint imageId = 0)
    {
      _ChangeImage(imageId);

      base.Open(text, positionText);
    }

    protected override void OnOpened()
    {
      _tapIconObject.SetActive(true);
    }

    /// <summary>
    /// コンテンツを切り替える
    /// </summary>
    /// <param name="text">再生するテキスト</param>
    /// <param name="imageId">切り替える画像のキャラID</param>
    public override void ChangeContents(string text, uint imageId)
    {
      _ChangeImage(imageId);

      // The tap icon animates only when the part is already open.
      if (_IsOpening)
      {
        // ここはタップ処理が来た時になるので、タップアイコンはオンにしておく
        _DoNextTapIconAnimation(false);
      }

      // Passes 0 because the image was already changed above.
      base.ChangeContents(text, 0);
    }

    /// <summary>
    /// Close
    /// </summary>
    public override void Close()
    {
      _DoNextTapIconAnimation();
      base.Close();
    }

    private void _ChangeImage(uint imageId)
    {
      if (imageId != 0)
      {
        _naviImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterStage, imageId);
      }
    }

    private void _DoNextTapIconAnimation(bool isClosed = true)
    {
      // The chosen follow-up runs in the callback after the Pressed animation finishes.
      _tapIconAnimatorHandler.Play(_IconTrigger.Pressed.ToString(), () =>
      {
        if(isClosed == true)
        {
          _tapIconObject.SetActive(false);
        }
        else
        {
          _tapIconObject.SetActive(true);
          _tapIconAnimatorHandler.Play(_IconTrigger.Open.ToString(), false);
        }
      });
    }
  }
}
