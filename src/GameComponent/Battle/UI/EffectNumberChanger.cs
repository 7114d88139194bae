/*
 * Shows a number on a one-shot effect. SetNumber writes the value into the text as a string. Show
 * plays the configured animation state and destroys the whole GameObject when the
 * AnimationEventHandler reports that the animation has ended. SetNumber should come before Show,
 * since the object does not outlive the animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UI = Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Battle.UI
{
    /// <summary>
    /// ダメージエフェクトの数値を変更するクラス
    /// </summary>
    public class EffectNumberChanger : GameBehaviour
    {
        #region field
        /// <summary>
        /// 数値テキスト
        /// </summary>
        [SerializeField]
        Text _numberText = null;

        /// <summary>
        /// 再生するアニメーションの名前
        /// </summary>
        [SerializeField]
        string _animationStateName = string.Empty;

        /// <summary>
        /// アニメーター
        /// </summary>
        Animator _animator;

        /// <summary>
        /// アニメーター
        /// </summary>
        public Animator Animator
        {
            get
            {
                // GetComponentInChildren also searches this GameObject itself, and the result is
                // cached after the first non-null lookup.
                if (_animator == null)
                { 
                    _animator = GetComponentInChildren<Animator>();
                }
                return _animator;
            }
        }

        #endregion

        /// <summary>
        /// ダメージの数値を設定する
        /// </summary>
        /// <param name="damageValue"></param>
        public void SetNumber(uint damageValue) { SetNumber(damageValue.ToString()); }

        /// <summary>
        /// 文字の代入方法なら
        /// </summary>
        /// <param name="damageValue"></param>
        public void SetNumber(int damageValue) { SetNumber(damageValue.ToString()); }

        /// <summary>
        /// 数字を表示して
        /// </summary>
        /// <param name="damageValueString"></param>
        public void SetNumber(string damageValueString)
        { _numberText.text = damageValueString; }

        /// <summary>
        /// 最後に呼ばれて、終わったら自ら消える
        /// </summary>
        public void Show()
        {
            var animationEventHandler = GetComponent<Mana.GameComponent.Common.UI.AnimationEventHandler>();
            // The destroy handler is attached before the animation starts, so the end event cannot
            // be missed. Each call to Show adds another handler.
            animationEventHandler.onAnimationEnd += () =>
            {
                //DestroyせずにSetActivefalseにしても良いが、基本的に一時的に使うの用の物などでの使用時にはDestroyする
                Destroy(CachedGameObject);
            };
            // The animator is enabled through AnimatorHandler.EnableAnimator before the state is
            // played.
            Library.Animation.AnimatorHandler.EnableAnimator(Animator, true);
            Animator.Play(_animationStateName);
        }
    }
}
