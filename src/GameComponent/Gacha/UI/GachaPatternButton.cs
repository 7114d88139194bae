/*
 * Gacha screen button that plays its "Normal" animation on release, but only while the underlying
 * UIGameButton is interactable.
 */
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Gacha.UI
{
    /// <summary>
    /// ガチャ画面用のボタン
    /// </summary>
    [RequireComponent(typeof(UIGameButton))]
    [RequireComponent(typeof(AnimatorHandler))]
    public class GachaPatternButton : PatternButton
    {
        /// <summary>タップ離した時アニメーション名</summary>
        private string _pointerUpState = "Normal";

        /// <summary>
        /// ボタンを離したときの処理を行う
        /// </summary>
        protected override void OnButtonPointerUp()
        {
            // A disabled button skips both the base release handling and the "Normal" animation,
            // so it keeps its current animation state.
            if (_UiGameButton.interactable)
            {
                base.OnButtonPointerUp();
                PlayButtonAnimation(_pointerUpState);
            }
        }
    }
}
