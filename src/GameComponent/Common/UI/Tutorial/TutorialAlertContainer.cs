/*
 * Shows a localized tutorial alert. Show looks up the message by key, sets it through the text's
 * Hyphenation component, activates the object and plays the Cross animation. It hides itself when
 * that animation's callback fires. Hide only deactivates the object, so it can also close the
 * alert early.
 */
using Mana.Framework.GameComponent;
using Mana.Library.Animation;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Tutorial
{
  /// <summary>
  /// チュートリアルのアラートを表示するためのコンテナ
  /// </summary>
  public class TutorialAlertContainer : GameBehaviour
  {
    [SerializeField]
    private AnimatorHandler _animatorHandler;

    [SerializeField]
    private Text _alertText;

    private UGUICustom.Hyphenation.Hyphenation _alertTextHyphenation;

    private enum _Trigger
    {
      Cross
    }

    /// <summary>
    /// テキストのハイフネーションを返す
    /// </summary>
    /// <value>テキストのハイフネーション</value>
    private UGUICustom.Hyphenation.Hyphenation _AlertTextHyphenation
    {
      get
      {
        // Fetched on first use and then cached; the Text must carry a Hyphenation component.
        if (_alertTextHyphenation == null)
        {
          _alertTextHyphenation = _alertText.GetComponent<UGUICustom.Hyphenation.Hyphenation>();
        }
        return _alertTextHyphenation;
      }
    }

    /// <summary>
    /// アラートを開く
    /// </summary>
    /// <param name="messageKey">メッセージキー</param>
    public void Show(string messageKey)
    {
      // テキストを設定しておく
      _AlertTextHyphenation.SetText(LocalizationManager.Instance.GetText(messageKey));

      // 開く
      CachedGameObject.SetActive(true);
      // The trigger name is the enum member's ToString, so renaming the member renames the
      // animator trigger.
      _animatorHandler.Play(_Trigger.Cross.ToString(), () =>
      {
        Hide();
      });
    }

    /// <summary>
    /// アラートを閉じる
    /// </summary>
    public void Hide()
    {
      CachedGameObject.SetActive(false);
    }
  }
}
