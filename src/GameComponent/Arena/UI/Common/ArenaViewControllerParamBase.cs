using System;

namespace Mana.GameComponent.Arena.UI.Common
{
    /// <summary>
    /// アリーナ画面遷移用の引数
    /// </summary>
    public class ArenaViewControllerParamBase
    {
        /// <summary>
        /// 戻るボタンが押されたときの処理
        /// </summary>
        public readonly Action onBackButtonClicked;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onBackButtonClicked">戻るボタンを押されたときの処理</param>
        public ArenaViewControllerParamBase(Action onBackButtonClicked = null)
        {
            // Null is allowed; when passed to the footer it hides the back button.
            this.onBackButtonClicked = onBackButtonClicked;
        }
    }
}
