/*
 * Force-update modal window. Show stores the store URL from the message and fills a localized
 * title and body. Both the update button and the back key open that URL with Application.OpenURL.
 * Initialize runs once per instance because of its flag and is also called from Show.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.UGUICustom;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.Framework.Exception
{
    /// <summary>
    /// アプリケーションの更新を促す用モーダルウィンドウ
    /// プレファブに適用される
    /// </summary>
    public class ClientUpdateModalWindow : ExceptionModalView
    {
        [SerializeField]
        UIGameButton _updateClientButton;

        bool _isInitialized = false;

        string _storeUrl = string.Empty;

        public override void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            base.Initialize();

            // The lambda reads _storeUrl at click time, so the URL opened is the one set by the
            // latest Show.
            _updateClientButton.OnClickAsObservable().Subscribe(_ =>
            {
                Application.OpenURL(_storeUrl);
            }).AddTo(this);

            _isInitialized = true;
        }

        public override void Show(ExceptionModalMessage exceptionModalMessage, ExceptionDialogType type)
        {
            Initialize();

            _storeUrl = exceptionModalMessage.StoreUrl;
            _titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_MODAL_CLIENT_UPDATE_TITLE");
            _bodyText.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_MODAL_CLIENT_UPDATE_TEXT");

            base.Show();
        }

        public virtual void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// Pressing back opens the store URL, the same action as the update button; the returned
        /// sequence is kept in _backKeySeq.
        /// </summary>
        protected override void SetBackKeyAfterOpen()
        {
            _backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(() =>
            {
                Application.OpenURL(_storeUrl);
            }, false);
        }
    }
}
