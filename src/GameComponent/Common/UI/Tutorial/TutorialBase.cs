/*
 * Manages the shared tutorial overlay: a background that animates open and closed, an alert
 * container, the navigation character image and the parent transform for tutorial parts.
 * Initialize hides the background and the alert and loads the default character texture.
 * ShowBackground and CloseCurrentBackground keep an opening flag so repeated open or close
 * requests do not replay animations. Background clicks are passed on to onBackgroundClicked
 * subscribers.
 */
using System;
using Mana.GameComponent.Common.UI.Tutorial.ViewParts;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Tutorial;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Tutorial
{
  /// <summary>
  /// チュートリアルのベースビュー
  /// </summary>
  public class TutorialBase : GameBehaviour
  {
    [SerializeField]
    private CanvasGroup _backgroundCanvasGroup;

    [SerializeField]
    private AnimatorHandler _backgroundAnimatorHandler;

    [SerializeField]
    private Transform _partsBaseTransform;

    [SerializeField]
    private TutorialAlertContainer _alertContainer;

    [SerializeField]
    private RawImage _navigationCharacterImage;

    [SerializeField]
    private CanvasGroup _tutorialBaseCanvasGroup;

    /// <summary>
    /// Starts with an empty delegate, so raising it needs no null check when nobody has subscribed.
    /// </summary>
    public event Action onBackgroundClicked = () => {};

    private bool _isOpening;

    private enum _Trigger
    {
      Open,
      Close
    }

    /// <summary>
    /// 初期化を行う
    /// </summary>
    public void Initialize()
    {
      // The background stays hidden until ShowBackground opens it.
      _backgroundAnimatorHandler.CachedGameObject.SetActive(false);
      _alertContainer.Hide();

      _navigationCharacterImage.texture = ResourceManager.Instance.LoadTexture<Texture>(
        ResourceManager.TextureType.CharacterStage, Model.Config.DEFAULT_NAVIGATION_CHARA_ID);
    }

    /// <summary>
    /// アクティベートを行う
    /// </summary>
    /// <param name="isActive">trueで表示、falseで非表示</param>
    public void Activate(bool isActive)
    {
      var alpha = isActive ? 1f : 0f;
      // Only the alpha changes; the group's interactable and raycast settings are left unchanged.
      _tutorialBaseCanvasGroup.alpha = alpha;

      if (!isActive)
      {
        _alertContainer.Hide();
      }
    }

    /// <summary>
    /// バックグラウンドを表示する
    /// </summary>
    /// <param name="nextBackgroundType">バックグラウンド種別</param>
    /// <param name="currentBackgroundType">現在のバックグラウンド種別</param>
    /// <returns>指定がない場合は現在のバックグラウンド種別、それ以外は次のバックグラウンド種別</returns>
    public TutorialBackgroundType ShowBackground(TutorialBackgroundType nextBackgroundType,
      TutorialBackgroundType currentBackgroundType)
    {
      // None leaves the view alone and hands back the caller's current type; for example,
      // ShowBackground(None, X) returns X. Any other value is returned as the new current type.
      if (nextBackgroundType == TutorialBackgroundType.None)
      {
        return currentBackgroundType;
      }
      else if (nextBackgroundType == TutorialBackgroundType.CloseBackground)
      {
        CloseCurrentBackground();
      }
      else
      {
        // Every type other than None and CloseBackground opens the same background. If it is
        // already open, the call changes nothing but still returns the new type.
        if (!_isOpening)
        {
          _isOpening = true;
          _backgroundAnimatorHandler.CachedGameObject.SetActive(true);
          _backgroundAnimatorHandler.Play(_Trigger.Open.ToString(), false);
        }
      }

      return nextBackgroundType;
    }

    /// <summary>
    /// アラートを表示する
    /// </summary>
    /// <param name="messageKey">メッセージキー</param>
    /// <returns>true：表示した、false：表示しなかった</returns>
    public bool ShowAlert(string messageKey)
    {
      if (!string.IsNullOrEmpty(messageKey))
      {
        _alertContainer.Show(messageKey);
      }

      // アラートを表示したが、処理が止まる事はないのでつねにtrueを返す
      return true;
    }

    /// <summary>
    /// 背景をクリックした時の処理
    /// </summary>
    public void ClickBackground()
    {
      CallbackUtil.Run(onBackgroundClicked);
    }

    /// <summary>
    /// 現在の背景を閉じる
    /// </summary>
    public void CloseCurrentBackground()
    {
      if(_isOpening)
      {
        _isOpening = false;
        _backgroundAnimatorHandler.Play(_Trigger.Close.ToString(), () =>
        {
          // The object is deactivated only when the Close animation's callback fires, while the
          // flag is cleared at once.
          _backgroundAnimatorHandler.CachedGameObject.SetActive(false);
        }, false);
      }
    }

    /// <summary>
    /// チュートリアルのパーツのベーストランスフォームを返す
    /// </summary>
    /// <returns>チュートリアルのパーツのベーストランスフォーム</returns>
    public Transform GetPartsBaseTransform()
    {
      return _partsBaseTransform;
    }
  }
}
