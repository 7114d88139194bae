/*
 * Displays an integer in a Text and can count it up or down to a new value over time.
 * SetNumWithAnimation records the start, the target and a rate in units per second. Each frame,
 * Update shows the current step and advances it from elapsed time. Once the target is reached or
 * passed, Update shows the target and calls the callback once. By default the count runs 0.4 s per
 * unit, capped at 1.2 s, and SetDuration changes both values.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI {
  [RequireComponent(typeof(Text))]
  public class CountDownText : GameBehaviour {
    // カウントの時間（Sec）
    private const float _NUM_DURATION = 0.4f;

    // Duration制限の時間（Sec）
    private const float _LIMIT_DURATION = 1.2f;

    // カウントの時間（Sec）
    private float _numDuration = CountDownText._NUM_DURATION;

    // Duration制限の時間（Sec）
    private float _limitDuration = CountDownText._LIMIT_DURATION;

    // 表示テキスト
    private Text _numText;

    // 表示中の数値
    private int _currentValue;

    /*
     * 数アニメーションシナリオの状態
     */

    // 数アニメーションシナリオの開始タグ
    private bool _isAnimationStarted = false;

    // 数アニメーションシナリオの開始数
    private int _fromAnimValue;

    // 数アニメーションシナリオの終了数
    private int _toAnimValue;

    // 数アニメーションシナリオの現在値
    private int _currentAnimValue;

    // 数の上昇タグ
    private bool _isAnimPlus;

    // 一秒単位の値
    private float _perDiffValue;

    // 表示されてからの秒
    private float _countDuration;

    // 終了時処理
    private Action _endCallback;

    public void SetDuration(float numDuration, float limitDuration) {
      this._numDuration = numDuration;
      this._limitDuration = limitDuration;
    }

    // ゲッター

    public Text GetNumText() {
      if(this._numText != null) {
        return this._numText;
      }

      this._numText = this.GetComponent<Text>();

      return this._numText;
    }

    public void SetNum(int num, string defaultText = null) {
      this._currentValue = num;
      // If num is zero and defaultText is given, the text is shown instead, but _currentValue
      // still becomes 0.
      this.GetNumText().text = num == 0 && defaultText != null ? defaultText : num.ToString();
    }

    public void SetNumWithAnimation(int num, Action callback) {
      this._fromAnimValue = this._currentValue;
      this._currentAnimValue = this._fromAnimValue;
      this._toAnimValue = num;
      this._countDuration = 0;
      this._endCallback = callback;

      this._isAnimPlus = this._fromAnimValue <= this._toAnimValue;
      float animdiffValue = this._toAnimValue - this._fromAnimValue;
      // For example, 5 to 8 gives a diff of 3, a duration of min(1.2, 1.2) = 1.2 s and a rate of
      // 2.5 per second. 5 to 25 is capped at 1.2 s, about 16.7 per second. Equal values end on the
      // next Update before the rate is used.
      float duration = Mathf.Min(this._numDuration * Mathf.Abs(animdiffValue), this._limitDuration);

      this._perDiffValue = animdiffValue / duration;
      this._isAnimationStarted = true;
    }

    private void _SyncNum(int num) {
      if(this._currentValue != num) {
        this.SetNum(num);
      }
    }

    private void Update() {
      if(this._isAnimationStarted) {
        if((this._isAnimPlus && this._currentAnimValue >= this._toAnimValue)
            || (!this._isAnimPlus && this._currentAnimValue <= this._toAnimValue)) {
          this._isAnimationStarted = false;
          this._SyncNum(this._toAnimValue);

          if(this._endCallback != null) {
            this._endCallback();
          }
        } else {
          this._SyncNum(this._currentAnimValue);

          this._countDuration += Time.deltaTime;

          // The cast truncates toward zero, so the shown value changes only after a whole unit has
          // accumulated.
          int diff = (int)(this._perDiffValue * this._countDuration);

          if(diff != 0) {
            this._currentAnimValue = this._fromAnimValue + diff;
          }
        }
      }
    }
  }
}
