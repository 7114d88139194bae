/*
 * Runs the in and out animations of the casual main content: a center image plus one panel each
 * for free match and private match. On Show, the panel for the previous match mode plays In while
 * the other panel fades in. Clicking a match button plays the reverse. The matching event is
 * raised only from the callback handed to the clicked panel's Out animation, so listeners get
 * FreeMatch or PrivateMatch once that handler runs the callback, not at the moment of the click.
 */
using UnityEngine;

using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;

namespace Mana.GameComponent.Casual.UI.Main
{    
    /// <summary>
    /// カジュアルバトル画面の「メインコンテンツ」部分のコンテナクラス
    /// </summary>
    public class CasualMainContainer : GameBehaviour
    {
        #region UnityEditor参照用
        
        // アニメーターハンドラ
        [SerializeField]
        private AnimatorHandler _freeMatchAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _privateMatchAnimatorHandler;
        [SerializeField]
        private AnimatorHandler _centerImageAnimatorHandler;
        #endregion

        #region Animator参照用
        // アニメーターのパラメータ
        private enum _CenterImageTrigger
        {
            // In
            In,
            // Out
            Out,
        }
        /// <summary>
        /// Member names reach the animator through ToString, so renaming a member changes the
        /// trigger string sent; FadeIn, for example, is sent as "FadeIn".
        /// </summary>
        private enum _MatchContainerTrigger
        {
            // In
            In,
            // Out
            Out,
            // FadeIn
            FadeIn,
            // FadeOut
            FadeOut,
        }
        #endregion

        #region Public Method

        /// <summary>
        /// フリーマッチボタンが押されたとき
        /// </summary>
        public event System.Action<PvPViewState.MatchMode> onFreeMatchClicked = delegate { };

        /// <summary>
        /// プライベートマッチボタンが押されたとき
        /// </summary>
        public event System.Action<PvPViewState.MatchMode> onPrivateMatchClicked = delegate { };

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
            CachedGameObject.SetActive(true);

            // Only FreeMatch and PrivateMatch play animations; any other mode just activates the
            // object. For example, a previous mode of PrivateMatch slides the private panel In and
            // fades the free panel in.
            switch (previousMatchMode)
            {
                case PvPViewState.MatchMode.FreeMatch:
                    _centerImageAnimatorHandler.Play(_CenterImageTrigger.In.ToString());
                    _privateMatchAnimatorHandler.Play(_MatchContainerTrigger.FadeIn.ToString());
                    _freeMatchAnimatorHandler.Play(_MatchContainerTrigger.In.ToString());
                    break;
                case PvPViewState.MatchMode.PrivateMatch:
                    _centerImageAnimatorHandler.Play(_CenterImageTrigger.In.ToString());
                    _freeMatchAnimatorHandler.Play(_MatchContainerTrigger.FadeIn.ToString());
                    _privateMatchAnimatorHandler.Play(_MatchContainerTrigger.In.ToString());
                    break;
            }
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            CachedGameObject.SetActive(false);
        }

        /// <summary>
        /// フリーマッチボタンが押された
        /// </summary>     
        public void OnFreeMatchClicked()
        {
            // The other panel and the center image leave through FadeOut and Out without
            // callbacks, so only the free panel's animation decides when the event fires.
            _centerImageAnimatorHandler.Play(_CenterImageTrigger.Out.ToString());
            _privateMatchAnimatorHandler.Play(_MatchContainerTrigger.FadeOut.ToString());
            _freeMatchAnimatorHandler.Play(_MatchContainerTrigger.Out.ToString(), () =>
            {
                onFreeMatchClicked.Invoke(PvPViewState.MatchMode.FreeMatch);
            });
        }

        /// <summary>
        /// プライベートマッチボタンが押された
        /// </summary>
        public void OnPrivateMatchClicked()
        {
            // Mirror of OnFreeMatchClicked with the two panels swapped.
            _centerImageAnimatorHandler.Play(_CenterImageTrigger.Out.ToString());
            _freeMatchAnimatorHandler.Play(_MatchContainerTrigger.FadeOut.ToString());
            _privateMatchAnimatorHandler.Play(_MatchContainerTrigger.Out.ToString(), () =>
            {
                onPrivateMatchClicked.Invoke(PvPViewState.MatchMode.PrivateMatch);
            });
        }

        #endregion
    }
}
