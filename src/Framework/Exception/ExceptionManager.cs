/*
 * Singleton that listens to every Unity log message. For exceptions, assertions and most errors it
 * reports to Crittercism, caches the error for BattleResultChecker and opens a back-to-title
 * dialog. The log hook is attached in OnCreated and removed in OnDisposed. Initialize separately
 * starts Crittercism, once, with the player id as user name.
 */
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Common;
using Mana.GameComponent.MainMenu.Controller;
using System;
using System.Linq;
using UnityEngine;

namespace Mana.Framework.Exception
{
    /// <summary>
    /// タイトルに戻ってください、のワークアラウンド用クラス
    /// </summary>
    public class ExceptionManager : GameSingleton<ExceptionManager>
    {
        /// <summary>
        /// Set by Initialize so repeated calls do not start Crittercism again.
        /// </summary>
        private bool _isInitialized;

        // ignoreList of PhotonExceptions
        static readonly string[] ignoreListPhoton = { "Operation failed: OperationResponse",
                                               "Cannot send to:",
                                               "Cannot send op:",
                                               "Cannot send messages when not connected.",
                                               "Couldn't connect to to Cache Server.",
                                               "connect failed",
                                               "Receive issue.",
                                               "Failed to set ServerAddress" };

        protected override void OnCreated()
        {
            Application.logMessageReceived += _UnexpectedExceptionLogCallback;
        }

        protected override void OnDisposed()
        {
            Application.logMessageReceived -= _UnexpectedExceptionLogCallback;
        }

        public void Initialize(int playerId)
        {
            if (_isInitialized)
            {
                return;
            }

            string playerIdString = playerId.ToString();

            Crittercism.Init();
            Crittercism.SetUsername(playerIdString);

            _isInitialized = true;
        }

        void _UnexpectedExceptionLogCallback(string logString, string stackTrace, LogType type)
        {
            // Filtering happens before any reporting, so ignored messages reach neither
            // Crittercism, the battle cache nor the dialog.
            if (!_ShouldCatch(logString, stackTrace, type))
            {
                return;
            }

            _UnexpectedExceptionLogCallbackInternal(logString, stackTrace, type);
        }

        /// <summary>
        /// The steps run in order: crash report, battle-result cache, then dialog. Each accepted
        /// message instantiates a new MoveTitleModalWindow and none is destroyed here, so several
        /// errors produce several windows.
        /// </summary>
        private void _UnexpectedExceptionLogCallbackInternal(string logString, string stackTrace, LogType type)
        {
            Crittercism.CallOnDebugLogCallbackHandler(logString, stackTrace, type);

            // BattleResultThread が発生させたエラーがキャッチされた場合、そのエラー情報をキャッシュしておく
            BattleResultChecker.AddErrorInfoToCache(logString, type);

            _ShowBackToTitleDialog();
        }

        /// <summary>
        /// Instantiates the debug modal prefab and shows the given ExceptionInfo through its
        /// presenter, which is initialized first.
        /// </summary>
        void _ShowDialog(ExceptionInfo parsedException)
        {
            string resourcePath = "Prefabs/Common/DebugExceptionModal";
            GameObject originalGameObject = UnityEngine.Object.Instantiate(Resources.Load(resourcePath)) as GameObject;
            var presenter = originalGameObject.GetComponentInChildren<DebugExceptionModalPresenter>();

            presenter.Initialize();
            presenter.Show(parsedException);
        }

        /// <summary>
        /// タイトルに戻る
        /// </summary>
        void _ShowBackToTitleDialog()
        {
            // Unlike ExceptionDialogManager, this does not destroy an earlier window. The
            // presenter is initialized as Title but shown as Retry, with the localized
            // back-to-title title and message.
            string resourcePath = "Prefabs/Common/ExceptionModal/";
            string resourceName = "MoveTitleModalWindow";
            GameObject originalGameObject = UnityEngine.Object.Instantiate(Resources.Load(resourcePath + resourceName)) as GameObject;

            ExceptionModalPresenter presenter = originalGameObject.GetComponentInChildren<ExceptionModalPresenter>();
            presenter.Initialize(ExceptionDialogType.Title, false);  // _moveTitleModalPresenter.Show を呼ぶと ExceptionDialogManager.Show が呼ばれちゃって無限ループするので、あらかじめ初期化だけしておいて、暫定的な表示処理でお茶を濁す

            ExceptionModalMessage exceptionModalMessage = new ExceptionModalMessage()
            {
                Title = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_FATAL_ERROR_DIALOG_TITLE_BACK_TO_TITLE"),
                Message = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_FATAL_ERROR_DIALOG_MESSAGE_BACK_TO_TITLE")
            };
            presenter.Show(exceptionModalMessage, ExceptionDialogType.Retry);
        }

        /// <summary>
        /// Case-sensitive substring match against ignoreListPhoton: a log such as "connect failed:
        /// timeout" contains "connect failed" and is ignored.
        /// </summary>
        private bool _ShouldIgnorePhoton(string logString)
        {
            return ignoreListPhoton.Any(a => logString.Contains(a));
        }

        /// <summary>
        /// Assert and Exception always pass. Error passes unless it matches the ignore list or
        /// mentions stale touches. Log, Warning and any other type never pass.
        /// </summary>
        private bool _ShouldCatch(string logString, string stackTrace, LogType type)
        {
            switch (type)
            {
                // 例外扱いで判断
                case LogType.Assert:
                case LogType.Exception:
                    return true;
                case LogType.Error:
                    if (_ShouldIgnorePhoton(logString))
                    {
                        return false;
                    }
                    if (logString.Contains("Stale touch detected!"))
                    {
                        return false;
                    }
                    return true;
                case LogType.Log:
                case LogType.Warning:
                default:
                    break;
            }
            return false;
        }
    }
}
