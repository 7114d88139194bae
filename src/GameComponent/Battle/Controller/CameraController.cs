/*
 * Plays camera animations for battle moments such as summons, heavy guardian damage, game start,
 * battle end and zoom blur. Shakes are started by enabling every Animator in _cameraAnimators and
 * playing a state named after a _Trigger value; Stop plays Default on all of them. Zoom blur goes
 * through a separate AnimatorHandler that also switches the RadialBlur effect on for the length of
 * the animation.
 */
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Render.PostEffect;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI;
using UnityEngine;

namespace Mana.GameComponent.Battle.Controller
{
    /// <summary>
    /// カメラコントローラ
    /// </summary>
    public class CameraController : GameBehaviour
    {
        /// <summary>
        /// カメラアニメーション状態
        /// </summary>
        enum _Trigger
        {
            /// <summary>
            /// Each name is passed through ToString as the Animator state to play, so renaming a
            /// value requires renaming the matching state.
            /// </summary>
            Default,                    // なし
            ShakeSummonUnitMedium,      // ユニット召喚カメラ振動(中)
            ShakeSummonUnitLarge,       // ユニット召喚カメラ振動(大)
            ShakeDirectDamageMedium,    // ダイレクトダメージカメラ振動(中)
            ShakeDirectDamageLarge,     // ダイレクトダメージカメラ振動(大)
            ShakeGameStart,             // ゲーム開始カメラ振動
            SelfZoomBlur,               // 自分ズームブラー
            OpponentZoomBlur,           // 相手ズームブラー
        }

        //--------------------------------------------------------------------------------
        // フィールド
        //--------------------------------------------------------------------------------
        [SerializeField] private Animator[] _cameraAnimators;
        /// <summary>
        /// Also the parent searched for the RadialBlur component in ZoomBlur.
        /// </summary>
        [SerializeField] private AnimatorHandler _cameraAnimationBaseAnimatorHandler; // カメラシェイクのみをアニメーションさせるための物

        /// 振動させるコストの最小
        private static int _SMALL_COST = 3;
        /// 振動させるコストの中間
        private static int _MEDIUM_COST = 3;

        //--------------------------------------------------------------------------------
        /// <summary>
        /// 召喚したカードのコストによってカメラを揺らします
        /// </summary>
        /// <param name="cardInfo">カード情報</param>
        //--------------------------------------------------------------------------------
        public void ShakeCameraBySummon( CardInfo cardInfo )
        {
            //　振動するコストじゃない（コストがまず小さい）なら振動させない
            if ( cardInfo.Cost < _SMALL_COST )
            {
                return;
            }

            // Costs below _SMALL_COST return above; the rest pick the medium or large summon shake
            // by comparing with _MEDIUM_COST.
            if ( cardInfo.Cost < _MEDIUM_COST )
            {
                Play( _Trigger.ShakeSummonUnitMedium.ToString() );
            }
            else
            {
                Play( _Trigger.ShakeSummonUnitLarge.ToString() );
            }
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// ガーディアンへの直接ダメージでカメラを揺らします
        /// </summary>
        /// <param name="damageValue">ダメージ値</param>
        /// <param name="lifeGameComponent">ダメージを受けた対象</param>
        //--------------------------------------------------------------------------------
        public void ShakeCameraByDamage(uint damageValue, ILifeGameComponent lifeGameComponent )
        {
            //　フィールドガーディアンの時のみ起動
            if ( lifeGameComponent is GameComponent.Battle.UI.Guardian.FieldGuardian )
            {
                // Only hits on a FieldGuardian of at least LARGE_DAMAGE_VALUE shake the camera,
                // and they play the medium direct-damage state.
                if ( Mana.Model.Config.LARGE_DAMAGE_VALUE <= damageValue )
                {
                    Play( _Trigger.ShakeDirectDamageMedium.ToString() );
                }
            }
        }
        
        //--------------------------------------------------------------------------------
        /// <summary>
        /// ゲーム開始演出でカメラを揺らします
        /// </summary>
        //--------------------------------------------------------------------------------
        public void ShakeCamera()
        {
            // Shakes every camera animator at game start.
            Play( _Trigger.ShakeGameStart.ToString() );
        }
        
        //--------------------------------------------------------------------------------
        /// <summary>
        /// バトル終了時カメラ振動
        /// </summary>
        //--------------------------------------------------------------------------------
        public void ShakeCameraWhenBattleEnd()
        {
            // Uses the large direct-damage state at battle end.
            Play( _Trigger.ShakeDirectDamageLarge.ToString() );
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// ズームブラーカメラ
        /// </summary>
        //--------------------------------------------------------------------------------
        public void ZoomBlur( bool isSelf )
        {
            // The handler's animator is enabled first so the blur state can play.
            _cameraAnimationBaseAnimatorHandler.EnableAnimator( true );

            //　ズームブラーをアクティブ表示
            RadialBlur radialBlur = _cameraAnimationBaseAnimatorHandler.GetComponentInChildren< RadialBlur >();
            // Switched on for the animation and off again in its completion callback, so the blur
            // is shown only while the state plays.
            radialBlur.enabled    = true;
            
            //　ズームブラー開始
            if ( isSelf )
            {
                // Self and opponent differ only in the state played.
                _cameraAnimationBaseAnimatorHandler.Play( _Trigger.SelfZoomBlur.ToString() , () =>
                {
                    radialBlur.enabled = false;
                }, false );
            }
            else
            {
                _cameraAnimationBaseAnimatorHandler.Play( _Trigger.OpponentZoomBlur.ToString() , () =>
                {
                    radialBlur.enabled = false;
                }, false );
            }
        }

        /// <summary>
        /// Animators may have been disabled elsewhere, so each is re-enabled before playing; all
        /// cameras in the array get the same state.
        /// </summary>
        public void Play(string animationName)
        {
            foreach (Animator animator in _cameraAnimators)
            {
                // Animatorコンポーネントをオンにして再生
                if ( ! animator.enabled ) {
                    animator.enabled = true;
                }
                AnimatorHandler.Play(animator, animationName);
            }
        }

        public void Stop()
        {
            foreach (Animator animator in _cameraAnimators)
            {
                // Returns every camera animator to the Default state without changing their
                // enabled flags.
                AnimatorHandler.Play(animator, _Trigger.Default.ToString());
            }
        }
    }
}
