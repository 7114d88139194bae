using Mana.GameComponent.Common.UI.Modal;
using System;

namespace Mana.GameComponent.Arena.UI.Common
{
    /// <summary>
    /// アリーナ画面遷移用ViewControllerの基底クラス
    /// 基本はこのクラスを継承して作る
    /// </summary>
    public abstract class ArenaViewControllerBase : GameBehaviour
    {
        #region メンバ変数
        /// <summary>
        /// ヘッダ
        /// </summary>
        protected ArenaMainHeader _header;

        /// <summary>
        /// フッター
        /// </summary>
        protected ArenaMainFooter _footer;

        /// <summary>
        /// モーダルウィンドウマネージャ
        /// </summary>
        protected ModalWindowManager _modalWindowManager;
        #endregion

        #region メソッド
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="header">ヘッダ</param>
        /// <param name="footer">フッター</param>
        /// <param name="modalWindowManager">モーダルウィンドウマネージャ</param>
        public virtual void Initialize(ArenaMainHeader header, ArenaMainFooter footer, ModalWindowManager modalWindowManager)
        {
            // Subclasses that override this must call the base so the header, footer and modal
            // manager are stored before Open uses them.
            _header = header;
            _footer = footer;
            _modalWindowManager = modalWindowManager;
        }

        /// <summary>
        /// 画面を開く
        /// </summary>
        /// <param name="arenaViewParam">アリーナ画面遷移に使用する引数</param>
        /// <param name="onAnimationEnd">アニメーションが終わった時に呼ばれる処理</param>
        public abstract void Open(ArenaViewControllerParamBase arenaViewParam, Action onAnimationEnd = null);

        /// <summary>
        /// 画面を閉じる
        /// </summary>
        /// <param name="onAnimationEnd">アニメーションが終わった時に呼ばれる処理</param>
        public abstract void Close(Action onAnimationEnd = null);
        #endregion
    }
}
