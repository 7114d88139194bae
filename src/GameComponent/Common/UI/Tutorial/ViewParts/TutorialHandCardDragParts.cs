/*
 * Shows a drag hint between two notice frames. The layout string gives start and end positions and
 * sizes under sx/sy/sw/sh and ex/ey/ew/eh. An arrow is stretched and rotated to join the top edge
 * of the start frame to the bottom edge of the end frame, and a hand icon moves along it in an
 * endless DOTween loop. Open lays everything out before activating and chooses animation triggers
 * by whether a background is shown. Close kills the loop.
 */
using DG.Tweening;
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// チュートリアルのドラッグ通知のView
  /// </summary>
  public class TutorialHandCardDragParts : AbstractTutorialParts
  {
    [SerializeField]
    private RectTransform _startNoticeRectTransform;

    [SerializeField]
    private RectTransform _endNoticeRectTransform;

    [SerializeField]
    private RectTransform _dragArrowRectTransform;

    [SerializeField]
    private RectTransform _handGuideRectTransform;

    [SerializeField]
    private AnimatorHandler _startNoticeAnimatorHandler;

    [SerializeField]
    private AnimatorHandler _endNoticeAnimatorHandler;

    private enum _NoticeTrigger
    {
      NoneArrow, NoneArrowNoneInside, Normal, NoneInside,
    }

    private const string _POSITION_START_X_KEY = "sx";
    private const string _POSITION_START_Y_KEY = "sy";
    private const string _POSITION_END_X_KEY = "ex";
    private const string _POSITION_END_Y_KEY = "ey";
    private const string _SIZE_START_W_KEY = "sw";
    private const string _SIZE_START_H_KEY = "sh";
    private const string _SIZE_END_W_KEY = "ew";
    private const string _SIZE_END_H_KEY = "eh";

    private const float _HAND_ANIMATION_DURATION = 1f;

    private Tweener _currentGuideTweener;

    /// <summary>
    /// Open
    /// </summary>
    public void Open(string positionText, bool hasBackground)
    {
      MANA_ASSERT.IsFalse(string.IsNullOrEmpty(positionText), Model.Config.ErrorCode.INVALID_PARAMETERS, "TutorialHandCardDragParts: position text is null");

      _ChangePartsPosition(positionText);

      base.Open();

      var startAnimationText = hasBackground ? _NoticeTrigger.NoneArrow.ToString() : _NoticeTrigger.NoneArrowNoneInside.ToString();
      // Without a background, both notices use their NoneInside trigger variants.
      _startNoticeAnimatorHandler.Play(startAnimationText, false);

      var endAnimationText = hasBackground ? _NoticeTrigger.Normal.ToString() : _NoticeTrigger.NoneInside.ToString();
      _endNoticeAnimatorHandler.Play(endAnimationText, false);
    }

    /// <summary>
    /// Close
    /// </summary>
    public override void Close()
    {
      _StopCurrentTweener();
      base.Close();
    }

    /// <summary>
    /// 位置、サイズを行う
    /// </summary>
    /// <param name="positionText">位置を行うデータ</param>
    private void _ChangePartsPosition(string positionText)
    {
      var dictionary = _ConvertProperty(positionText);

      _ChangePartsSizePosition(dictionary, _startNoticeRectTransform, _startNoticeRectTransform, _POSITION_START_X_KEY, _POSITION_START_Y_KEY, _SIZE_START_W_KEY, _SIZE_START_H_KEY);
      _ChangePartsSizePosition(dictionary, _endNoticeRectTransform, _endNoticeRectTransform, _POSITION_END_X_KEY, _POSITION_END_Y_KEY, _SIZE_END_W_KEY, _SIZE_END_H_KEY);

      // 距離と角度を測って、矢印をサイジング、ローテーションさせて、その間をハンドカーソルが移動

      var startX = dictionary[_POSITION_START_X_KEY];
      // Read with the indexer, so the layout string must contain sx, sy, ex and ey or this throws;
      // the sizes are optional.
      var startY = dictionary[_POSITION_START_Y_KEY];
      var endX = dictionary[_POSITION_END_X_KEY];
      var endY = dictionary[_POSITION_END_Y_KEY];

      // 画像の端の上下左右のいづれかの突き出した位置(突き出さないように端に寄せる場合はここの符号を反対に)
      var startGuideY = startY + _startNoticeRectTransform.sizeDelta.y / 2f;
      // Example: sy:0 with a start height of 100 gives startGuideY 50, and ey:300 with an end
      // height of 100 gives endGuideY 250.
      var endGuideY = endY - _endNoticeRectTransform.sizeDelta.y / 2f;

      // 位置の設定
      _dragArrowRectTransform.localPosition = new Vector3(startX, startGuideY);

      var differenceX = endX - startX;
      var differenceY = endGuideY - startGuideY;

      // 距離の設定
      var distance = Mathf.Sqrt(Mathf.Pow(differenceX, 2f) + Mathf.Pow(differenceY, 2f));
      // The arrow's length is the straight distance between the two guide points, for example 200
      // when dx is 0 and dy is 200. Its width is kept.
      _dragArrowRectTransform.sizeDelta = new Vector2(_dragArrowRectTransform.sizeDelta.x, distance);

      // 角度の設定
      float angle = -Mathf.Atan2(differenceX, differenceY) * 180f / Mathf.PI;
      // Atan2(dx, dy) measures the angle from +Y and is negated for the z rotation. For example,
      // dx 100 and dy 100 give -45 degrees, tilting the arrow toward the right.
      _dragArrowRectTransform.localEulerAngles = new Vector3(0f, 0f, angle);

      // ハンド位置をドラッグする
      _StopCurrentTweener();
      // The hand restarts at the arrow's base after any earlier loop is killed, so reopening does
      // not stack tweens.
      _handGuideRectTransform.localPosition = _dragArrowRectTransform.localPosition;
      // SetLoops(-1) repeats forever, restarting from the base each time, until
      // _StopCurrentTweener kills it.
      _currentGuideTweener = _handGuideRectTransform
        .DOLocalMove(new Vector3(endX, endGuideY), _HAND_ANIMATION_DURATION)
        .SetLoops(-1);
    }

    private void _StopCurrentTweener()
    {
      if(_currentGuideTweener != null)
      {
        _currentGuideTweener.Kill();
        _currentGuideTweener = null;
      }
    }
  }
}
