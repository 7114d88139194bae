/*
 * Displays a tutorial modal with a title, a hyphenated description and a localized thumbnail,
 * opening with the In animation. Close can first record the current tutorial step with
 * TutorialManager. It then chains the Out and Close animations and clears the sprite and
 * deactivates the part only after both have finished.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.UGUICustom.Hyphenation;
using Mana.GameComponent.Tutorial;
using Mana.Library.Animation;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// モーダルを表示するビュー
  /// </summary>
  public class TutorialModalParts : AbstractTutorialParts
  {
    [SerializeField]
    private AnimatorHandler _modalAnimatorHandler;

    [SerializeField]
    private Text _titleText;

    [SerializeField]
    private Text _descriptionText;

    private Hyphenation _descriptionTextHyphenation;

    [SerializeField]
    private Image _descriptionImage;

    private enum _Trigger
    {
      In,
      Out,
      Close
    }

    private Hyphenation _DescriptionTextHyphenation
    {
      get
      {
        if (_descriptionTextHyphenation == null)
        {
          _descriptionTextHyphenation = _descriptionText.GetComponent<Hyphenation>();
        }
        return _descriptionTextHyphenation;
      }
    }

    private bool _outputTutorialLog;

    /// <summary>
    /// Open
    /// </summary>
    /// <param name="imageId">表示する画像ID</param>
    /// <param name="titleText">タイトルのテキスト</param>
    /// <param name="descriptionText">説明のテキスト</param>
    public void Open(uint imageId, string titleText, string descriptionText, bool outputTutorialLog)
    {
      _titleText.text = titleText;
      _DescriptionTextHyphenation.SetText(descriptionText);
      // Remembered until Close, which decides from it whether to log the step.
      _outputTutorialLog = outputTutorialLog;

      base.Open();

      _modalAnimatorHandler.Play(_Trigger.In.ToString(), false);

      // The sprite is looked up by "thumb_" followed by the id; for example, imageId 12 loads
      // thumb_12.
      _descriptionImage.sprite = ResourceManager.Instance.LoadLocalizedSprite(ResourceManager.TextureType.Tutorial,
        "thumb_" + imageId);
    }

    /// <summary>
    /// Close
    /// </summary>
    public override void Close()
    {
      if (_outputTutorialLog)
      {
        TutorialManager.Instance.EnqueueCurrentTutorialStepDetail();
      }

      _modalAnimatorHandler.Play(_Trigger.Out.ToString(), () =>
      {
        _modalAnimatorHandler.Play(_Trigger.Close.ToString(), () =>
        {
          _descriptionImage.sprite = null;
          // base.Close runs only after both animations, so _IsOpening stays true until then.
          base.Close();
        }, false);
      }, false);
    }
  }
}
