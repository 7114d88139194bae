/*
 * Shows or hides the casual main footer and relays its back button as the onBackClicked event. The
 * event starts with an empty handler, so Invoke has a target even with no subscribers.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Casual.UI.Main
{
    /// <summary>
    /// カジュアルバトル画面の「フッター」部分のコンテナクラス
    /// </summary>
    public class CasualMainFooter : GameBehaviour
    {
        #region Public Method

        /// <summary>
        /// 戻るボタンが押されたとき
        /// </summary>
        public event System.Action onBackClicked = delegate { };

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        { }

        /// <summary>
        /// 表示
        /// </summary>
        /// <param name="previousMatchMode">前回のマッチのモード</param>
        public void Show(PvPViewState.MatchMode previousMatchMode)
        {
            // previousMatchMode is not used here; showing only activates the footer object.
            CachedGameObject.SetActive(true);
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            CachedGameObject.SetActive(false);
        }

        /// <summary>
        /// 戻るボタンが選択された
        /// </summary>     
        public void OnBackClicked()
        {
            onBackClicked.Invoke();
        }
        
        #endregion
    }
}
