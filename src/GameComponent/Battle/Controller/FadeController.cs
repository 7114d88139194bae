/*
 * Plays a full-screen colour fade on one of three fill screens, chosen by layer. Fade activates
 * the screen, tints its sprite, then starts the named animation on its SkillAnimatorHandler.
 */
using UnityEngine;

using Mana.GameComponent.Battle.BattleAnimation;

namespace Mana.GameComponent.Battle.Controller
{
    /// <summary>
    /// 画面フェード演出関連の制御用のクラス
    /// </summary>
    public class FadeController : GameBehaviour
    {
        /// <summary>
        /// スクリーンの種別
        /// </summary>
        public enum ScreenType : byte
        {
            /// <summary>
            /// 画面最背面
            /// </summary>
            Background      = 0,
            /// <summary>
            /// 場面によって前後を調整する領域
            /// </summary>
            Field           = 1,
            /// <summary>
            /// 画面最前面
            /// </summary>
            Front           = 2,
        }
        
        /// <summary>画面最背面のスクリーン</summary>
        [SerializeField]
        GameObject _screenFillRectBackground;
        /// <summary>場所依存で前後を制御するスクリーン</summary>
        [SerializeField]
        GameObject _screenFillRectField;
        /// <summary>画面最前面のスクリーン</summary>
        [SerializeField]
        GameObject _screenFillRectFront;

        /// <summary>
        /// 指定色でスクリーンを塗りつぶす演出を再生する
        /// </summary>
        public void Fade(string animationName, Color color, ScreenType screenType)
        {
            // 指定領域の画面フェードスクリーンを表示する
            GameObject screen = _GetScreen(screenType);
            // The screen is activated before its components are changed and the animation is
            // played.
            screen.SetActive(true);
            // 指定領域の色を変更する
            SpriteRenderer spriteRenderer = screen.GetComponentInChildren<SpriteRenderer>();
            // GetComponentInChildren also checks the screen object itself, and the colour goes to
            // the first SpriteRenderer found; if none exists, this line throws
            // NullReferenceException.
            spriteRenderer.color = color;
            // 指定領域のフェードインアニメーションを再生する
            var skillAnimatorHandler = screen.GetComponent<SkillAnimatorHandler>();
            skillAnimatorHandler.Play(animationName, false);
        }

        private GameObject _GetScreen(ScreenType screenType)
        {
            switch (screenType)
            {
                case ScreenType.Background:
                {
                    return _screenFillRectBackground;
                }
                case ScreenType.Field:
                {
                    return _screenFillRectField;
                }
                case ScreenType.Front:
                {
                    return _screenFillRectFront;
                }
                default:
                {
                    // Any ScreenType value without a case here throws.
                    throw new System.NotImplementedException(screenType.ToString());
                }
            }            
        }
    }
}
