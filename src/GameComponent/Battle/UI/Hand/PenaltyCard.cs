/*
 * Plays the forced penalty draw of one card. The card slides to a fixed local position while a
 * turn animation plays, and then a second animation runs. That animation's named events go to
 * subscribers in two forms: a crash start carrying the card's world position, and a damage start
 * carrying the damage amount. The caller's callback runs when the animation finishes. Initialize
 * stores the player id that both events carry, so it has to run before the animation.
 */
using System;
using DG.Tweening;
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.Hand
{
    /// <summary>
    /// ペナルティ強制ドロー対象カード
    /// </summary>
    [RequireComponent(typeof(AnimatorHandler))]
    public class PenaltyCard : GameBehaviour
    {
        /// <summary>
        /// Animator trigger names; the member names themselves are the strings passed to
        /// AnimatorHandler.Play through ToString.
        /// </summary>
        enum _Trigger
        {
            DrawPenaltyTurn,
            DrawPenalty
        }

        /// <summary>
        /// ペナルティ時のドロー演出の時間
        /// </summary>
        const float _PENALTY_DRAW_DURATION = 0.3f;
        
        // プレイヤー識別子
        private uint _userId;
        // AnimatorHandler
        private AnimatorHandler _animatorHandler;

        /// <summary>
        /// ドロー開始座標
        /// </summary>
        public Vector2 drawLocalPosition = new Vector2(0f, 440f);

        /// <summary>
        /// ペナルティカードがペナルティ強制ドロー時のクラッシュシーケンスを開始する
        /// </summary>
        public event Action<uint, Vector3> onPenaltyCardCrashStarted = (a, b) => { };

        /// <summary>
        /// ペナルティ強制ドローでF/Xする対象のシーケンスを開始する
        /// </summary>
        public event Action<uint, uint> onPenaltyDamageStarted = (a, b) => { };
        
        
        void Awake()
        {
            // ハンドルする
            _animatorHandler = GetComponent<AnimatorHandler>();
        }
        
        /// <summary>
        /// 初期化してください
        /// </summary>
        /// <param name="userId"></param>
        public void Initialize(UInt32 userId)
        {
            _userId = userId;
        }

        /// <summary>
        /// The move tween and the turn animation start together, and the second animation starts
        /// only once the 0.3 s move completes. Event names other than the two checked below are
        /// ignored, and damage is only forwarded, never used here.
        /// </summary>
        public void StartPenaltyDrawAnimation(uint damage, Action completeCallback)
        {
            _animatorHandler.Play(_Trigger.DrawPenaltyTurn.ToString(), false);
            CachedTransform.DOLocalMove(drawLocalPosition, _PENALTY_DRAW_DURATION).OnComplete(() =>
            {
                _animatorHandler.Play(_Trigger.DrawPenalty.ToString(), eventName =>
                {
                    if ("PENALTY_CARD_CLASH_STARTED".Equals(eventName))
                    {
                        onPenaltyCardCrashStarted.Invoke(_userId, CachedTransform.position);
                    }
                    else if ("DAMAGE_STARTED".Equals(eventName))
                    {
                        onPenaltyDamageStarted(_userId, damage);
                    }
                }, () =>
                {
                    completeCallback();
                }, false);
            });
        }
    }
}
