/*
 * Controls one target-candidate cell on the field through ITargetCandidate. Its index, side and
 * type come from serialized fields, and its look is driven by animator triggers named by
 * _TargetCandidateFrontAniamationTrigger. Show activates the cell and plays ActiveStart, Focus and
 * Unfocus switch between SelectStart and SelectToActive, and Hide plays SelectEnd and deactivates
 * the cell only when that animation's callback runs. A separate DOTween scale loop pulses the
 * cell; StartAppealCandidate starts it and StopAppealCandidate stops it.
 */
using UnityEngine;
using System;
using UI = Mana.GameComponent.Common.UI;

using Mana.Library.Animation;
using DG.Tweening;
using Mana.Framework.GameComponent;

namespace Mana.GameComponent.Battle.UI
{
    public class FieldAreaCandidate : GameBehaviour, ITargetCandidate
    {
        /// <summary>
        /// 候補表示セルのアニメーションステート名
        /// </summary>
        private enum _TargetCandidateFrontAniamationTrigger
        {
            /// <summary>
            /// The member names are passed as strings through ToString, so each must match a name
            /// the animator handles.
            /// </summary>
            ActiveStart,    // 出現開始
            SelectStart,    // 選択開始
            SelectToActive, // 選択から待機に戻る
            SelectEnd,      // 選択終了
        }
      
        /// <summary>
        /// targetCandidateFrontのAnimatorHandler変数
        /// </summary>
        [SerializeField]
        AnimatorHandler _targetCandidateFrontAnimatorHandler = null;

        /// <summary>
        /// 表示セルのindex番号
        /// </summary>
        [SerializeField]
        uint _targetCandidateIndex = 0;

        /// <summary>
        /// 表示セルのサイド
        /// </summary>
        [SerializeField]
        TargetCandidateSide _targetCandidateSide;

        /// <summary>
        /// 候補表示セルの表示タイプ
        /// </summary>
        [SerializeField]
        TargetCandidateType _targetCandidateType;

        /// <summary>
        /// 候補表示セルの縮小サイズ
        /// </summary>
        [Tooltip("候補表示セルの縮小サイズ")]
        [SerializeField]
        float _choiceAppealScaleMinRate = 0.8f;

        /// <summary>
        /// 候補表示セルの拡大サイズ
        /// </summary>
        [Tooltip("候補表示セルの拡大サイズ")]
        [SerializeField]
        float _choiceAppealScaleMaxRate = 1.1f;

        /// <summary>
        /// 候補表示拡大アニメーションの間隔
        /// </summary>
        [Tooltip("候補表示拡大アニメーションの間隔")]
        [SerializeField]
        float _choiceAppealScaleDuration = 0.8f;

        /// <summary>
        /// 候補表示拡大アニメーションのイージング設定
        /// </summary>
        [Tooltip("候補表示拡大アニメーションのイージング設定")]
        [SerializeField]
        Ease _choiceAppealScaleEasingType = Ease.InOutSine;

        /// <summary>
        /// 候補表示拡大アニメーションのループ設定
        /// </summary>
        [Tooltip("候補表示拡大アニメーションのループ設定")]
        [SerializeField]
        LoopType _choiceAppealScaleLoopType = LoopType.Yoyo;

        /// <summary>
        /// 候補表示のアニメーションの制御に使用するTweener
        /// </summary>
        private Tweener _choiceTweener;

        /// <summary>
        /// TargetCandidateTypeの値を取得
        /// </summary>
        /// <returns></returns>
        TargetCandidateType ITargetCandidate.GetType()
        {
            // Explicit interface implementation: it is reachable only through an ITargetCandidate
            // reference, while GetType called on a FieldAreaCandidate reference still resolves to
            // object.GetType.
            return _targetCandidateType;
        }

        /// <summary>
        /// セルを表示
        /// </summary>
        public void ShowTargetCandidate()
        {
            CachedGameObject.SetActive(true);
            _targetCandidateFrontAnimatorHandler.Play(_TargetCandidateFrontAniamationTrigger.ActiveStart.ToString(), false);
        }

        /// <summary>
        /// セルを閉じる
        /// </summary>
        public void HideTargetCandidate()
        {
            // Deactivation waits for the SelectEnd callback, so the closing animation plays while
            // the cell is still active.
            _targetCandidateFrontAnimatorHandler.Play(_TargetCandidateFrontAniamationTrigger.SelectEnd.ToString(), () =>
            {
                CachedGameObject.SetActive(false);
            }, false);            
        }

        /// <summary>
        /// セルをフォーカス
        /// </summary>
        public void FocusTargetCandidate()
        {
            _targetCandidateFrontAnimatorHandler.Play(_TargetCandidateFrontAniamationTrigger.SelectStart.ToString(), false);
        }

        /// <summary>
        /// セルのフォーカスを外す
        /// </summary>
        public void UnfocusTargetCandidate()
        {
            _targetCandidateFrontAnimatorHandler.Play(_TargetCandidateFrontAniamationTrigger.SelectToActive.ToString(), false);
        }

        /// <summary>
        /// 候補表示アニメーション開始
        /// </summary>
        public void StartAppealCandidate()
        {
            // 縮小サイズに設定し、拡大アニメーションを実行
            CachedTransform.DOScale(new Vector3(_choiceAppealScaleMinRate, _choiceAppealScaleMinRate), 0f);
            // The zero-duration DOScale above snaps the scale to the minimum before this tween
            // starts. With the defaults the cell grows from 0.8 to 1.1 over 0.8 seconds. Yoyo with
            // -1 loops, meaning endless in DOTween, brings it back and repeats, 1.6 seconds per
            // full pulse, until StopAppealCandidate kills it.
            _choiceTweener = CachedTransform
                                    .DOScale(
                                        new Vector3(
                                            _choiceAppealScaleMaxRate,
                                            _choiceAppealScaleMaxRate),
                                            _choiceAppealScaleDuration)
                                    .SetEase(_choiceAppealScaleEasingType)
                                    .SetLoops(-1, _choiceAppealScaleLoopType);
        }

        /// <summary>
        /// 候補表示アニメーションの終了
        /// </summary>
        public void StopAppealCandidate()
        {
            // 候補表示アニメーション終了
            if (_choiceTweener != null)
            {
                // Kill(false) stops the tween without jumping to its end value, and the
                // zero-duration DOScale that follows sets x and y back to 1.
                _choiceTweener.Kill(false);
                CachedTransform.DOScale(new Vector3(1, 1), 0f);
                // Clearing the reference makes a second stop do nothing.
                _choiceTweener = null;
            }
        }

        /// <summary>
        /// 配置番号の取得
        /// </summary>
        /// <returns></returns>
        public uint GetIndex()
        {
            // Returns the serialized index as set on the component; it is not computed from the
            // cell's position.
            return _targetCandidateIndex;
        }

        /// <summary>
        /// 配置サイドの取得
        /// </summary>
        /// <returns></returns>
        public TargetCandidateSide GetSide()
        {
            return _targetCandidateSide;
        }
    }
}
