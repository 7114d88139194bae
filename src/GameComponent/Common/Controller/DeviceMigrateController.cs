/*
 * Runs the account-migration screen: Initialize spawns the modal windows once under a shared root
 * and wires their events to this controller, and ShowModalWindow then opens the method-selection
 * window. The code route shows a notice, then the code window, where a player can publish a
 * passphrase and copy it or mail it. Entering another player's ID and passphrase leads through a
 * confirmation window to a server migration call, whose result opens either an error window or a
 * finish window. Server calls run as UniRx streams behind a connecting overlay and are disposed
 * with this component. The SNS route is handed to SNSMigrateController.
 */
using System;
using UnityEngine;
using UniRx;
using Mana.GameComponent.Common.UI;
using Mana.Framework.Exception;
using Mana.Framework.Login;
using Mana.Framework;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Common.UI.DeviceMigrate;
using Mana.Service.Sakasho.DeviceMigrate;
using TeldaRel.Transaction;
using TeldaRel.Reactive.Core;

namespace Mana.GameComponent.Common.Controller
{
    /// <summary>
    /// 引き継ぎ画面のコントローラークラス
    /// </summary>
    public class DeviceMigrateController : GameBehaviour
    {

        /// <summary>
        /// Parent transform for every window this controller spawns in Initialize.
        /// </summary>
        [SerializeField]
        private Transform _modalRootTransform = null;

        /// <summary>
        /// Initialize receives snsPrepareMode and passes it on to this controller; the SNS button
        /// hands the caution dialog and the link check to it.
        /// </summary>
        [SerializeField]
        private SNSMigrateController _snsMigrateController;

        [SerializeField]
        private GameObject _commonModalWindowPrefab = null;

        [SerializeField]
        private GameObject _deviceMigrateSelectModalWindowPrefab = null;

        [SerializeField]
        private GameObject _deviceMigrateModalWindowPrefab = null;

        [SerializeField]
        private GameObject _codePublishModalWindowPrefab = null;

        [SerializeField]
        private GameObject _codeInputErrorModalWindowPrefab = null;

        [SerializeField]
        private GameObject _codeInputConfirmModalWindowPrefab = null;

        [SerializeField]
        private GameObject _codeInputFinishModalWindowPrefab = null;

        /// <summary>
        /// These window instances stay null until Initialize spawns them, so Initialize must run
        /// before ShowModalWindow or any button handler.
        /// </summary>
        private CommonModalWindow _commonModalWindow = null;
        private DeviceMigrateSelectModalWindow _deviceMigrateSelectModalWindow = null;
        private DeviceMigrateModalWindow _deviceMigrateModalWindow;
        private CodePublishModalWindow _codePublishModalWindow;
        private CodeInputErrorModalWindow _codeInputErrorModalWindow;
        private CodeInputConfirmModalWindow _codeInputConfirmModalWindow;
        private CodeInputFinishModalWindow _codeInputFinishModalWindow;

        /// <summary>
        /// Set by the first Initialize call; later calls return at once, so windows are not spawned
        /// twice and handlers are not added twice.
        /// </summary>
        private bool _initialize = false;

        /// <summary>
        /// 画面を?閉じる?ۂ̃R?[???o?b?N
        /// </summary>
        private Action _onClosed = () => { };

        /// <summary>
        /// ?R?[?h?̗?
        /// </summary>
        private enum _TextKey
        {
            /// <summary>
            /// Member names are turned into localization keys with ToString, so renaming a member
            /// changes which text gets looked up.
            /// </summary>
            COMMON_BUTTON_NAME_OK,
            // ▼引き継ぎバンドル名：MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_BASIC_CODE_ATTENTION_TITLE,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_BASIC_CODE_ATTENTION_TEXT,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_ATTENTION_TITLE,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_ATTENTION_TEXT,
            // ▲
        }

        /// <summary>
        /// Wiring order matters little, because handlers only fire after a window is shown, and
        /// every window is created before this method returns.
        /// </summary>
        public void Initialize(bool snsPrepareMode)
        {
            if (_initialize)
                return;

            _initialize = true;

            _snsMigrateController.Initialize(snsPrepareMode);

            // 引き継ぎ方法選択?C?????[
            _deviceMigrateSelectModalWindow = CommonUITools.SpawnPrefab<DeviceMigrateSelectModalWindow>(this._deviceMigrateSelectModalWindowPrefab, this._modalRootTransform);
            _deviceMigrateSelectModalWindow.Initialize();
            // Moving the selection window to sibling index 0 makes uGUI draw it beneath the
            // windows spawned after it under the same root.
            _deviceMigrateSelectModalWindow.CachedTransform.SetSiblingIndex(0);
            // The code route shows the code notice first; pressing OK opens the code window and
            // closes the shared notice dialog.
            _deviceMigrateSelectModalWindow.onClickCode += () =>
            {
                this.ShowDeviceMigrateCodeAttention(() =>
                {
                    this._deviceMigrateModalWindow.Show();
                    this._commonModalWindow.Hide();
                });
            };
            // The SNS route shows the SNS caution and starts the link check only after the player
            // accepts.
            _deviceMigrateSelectModalWindow.onClickSNS += () =>
            {
                this._snsMigrateController.ShowSNSCautionWindow(() =>
                {
                    this._snsMigrateController.CheckSNSLink();
                });
            };
            // This reads _onClosed when cancel is clicked, so a callback passed to
            // ShowModalWindow later is the one that runs.
            _deviceMigrateSelectModalWindow.onClickCancel += () => this._onClosed();

            // コード発行?C?????[
            _deviceMigrateModalWindow = CommonUITools.SpawnPrefab<DeviceMigrateModalWindow>(this._deviceMigrateModalWindowPrefab, this._modalRootTransform);
            _deviceMigrateModalWindow.Initialize();
            _deviceMigrateModalWindow.onClickCodePublish += OnClickCodePublish;
            _deviceMigrateModalWindow.onClickInputConfirm += OnClickInputConfirm;
            _deviceMigrateModalWindow.onClickViewAttention += this.OnClickViewAttention;
            // Same as above: the field is read when the window closes, so any later onClosed is
            // used.
            _deviceMigrateModalWindow.onClosed += () => this._onClosed();

            //コード発行画面
            _codePublishModalWindow = CommonUITools.SpawnPrefab<CodePublishModalWindow>(this._codePublishModalWindowPrefab, this._modalRootTransform);
            _codePublishModalWindow.Initialize();
            _codePublishModalWindow.onClickCopyPlayerID += OnClickCopy;
            _codePublishModalWindow.onClickCopyPassPhrase += OnClickCopy;
            _codePublishModalWindow.onClickSendMail += OnClickSendMail;

            //コード式入力エラー画面
            _codeInputErrorModalWindow = CommonUITools.SpawnPrefab<CodeInputErrorModalWindow>(this._codeInputErrorModalWindowPrefab, this._modalRootTransform);
            _codeInputErrorModalWindow.Initialize();

            //コードダブル入力確認画面
            _codeInputConfirmModalWindow = CommonUITools.SpawnPrefab<CodeInputConfirmModalWindow>(this._codeInputConfirmModalWindowPrefab, this._modalRootTransform);
            _codeInputConfirmModalWindow.Initialize();
            // Yes on the confirmation window passes back the player ID, passphrase and token key
            // it was shown with, which starts the migration request.
            _codeInputConfirmModalWindow.onClickYes += OnClickCreatePlayerFromPassphrase;

            //コードダブル入力完了画面
            _codeInputFinishModalWindow = CommonUITools.SpawnPrefab<CodeInputFinishModalWindow>(this._codeInputFinishModalWindowPrefab, this._modalRootTransform);
            _codeInputFinishModalWindow.Initialize();

            // このコントローラーは確認ダイアログも持てるようにする
            _commonModalWindow = CommonUITools.SpawnPrefab<CommonModalWindow>(this._commonModalWindowPrefab, this._modalRootTransform);
            _commonModalWindow.Initialize();
        }

        public void ShowModalWindowFromButton()
        {
            // Passing null keeps whatever callback is already stored, which at first is the empty
            // default.
            ShowModalWindow(null);
        }

        public void ShowModalWindow(Action onClosed)
        {
            // A non-null callback replaces the stored one for good; a later call with null does
            // not clear it.
            if (onClosed != null)
                _onClosed = onClosed;
            _deviceMigrateSelectModalWindow.Show();
        }

        private void OnClickCodePublish()
        {
            // Shows the connecting overlay while the passphrase is fetched. Sakasho exceptions are
            // rethrown, game exceptions are shown as dialogs, and a cancelled dialog ends the
            // stream without a value. Only a successful fetch opens the publish window.
            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => new SakashoGetPassphraseProcess().StartProcess())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException()
                .CatchIgnoreExceptionDialogCanceled()
                .Subscribe(v =>
                {
                    // The player ID is read from the login settings at the moment the fetch
                    // succeeds, not from the request.
                    var playerIdText = SakashoLoginSetting.PlayerId.ToString();

                    this._codePublishModalWindow.Show(playerIdText, v.PassPhrase);
                })
                .AddTo(this);
        }

        private void OnClickCopy(string copy_text)
        {
            // Used for both copy buttons: whichever string the window passes in goes to the
            // clipboard.
            ClipboardUtility.Clipboard.Value = copy_text;
        }

        private void OnClickSendMail(string playerIdText, string passPhrase)
        {
            var subject = GameSingleton<LocalizationManager>.Instance.GetText("DEVICE_MIGRATE_MAIL_SUBJECT");
            var body = GameSingleton<LocalizationManager>.Instance.GetText("DEVICE_MIGRATE_MAIL_BODY", playerIdText, passPhrase);

            // メール本文の利用者IDとパスワードを、メーラー起動時に自動反映させる
            body = Uri.EscapeDataString(body);
            subject = Uri.EscapeDataString(subject);

            // The mailto link has no recipient, so the mail client opens with only the subject and
            // body filled in.
            Application.OpenURL("mailto:?subject=" + subject + "&body=" + body);
        }

        private void OnClickInputConfirm(int originalPlayerId, string passPhrase)
        {
            // Input typed in the code window always migrates with the Passphrase token key.
            _codeInputConfirmModalWindow.Show(originalPlayerId, passPhrase, MigratePlayerDataProcess.MigrateTokenKey.Passphrase); // パスフレーズの入力 ⇒ Passphrase 引き継ぎ
        }

        private void OnClickViewAttention()
        {
            // The notice here only closes itself on OK, because the code window is already open
            // underneath.
            this.ShowDeviceMigrateCodeAttention(() =>
            {
                _commonModalWindow.Hide();
            });
        }

        private void OnClickCreatePlayerFromPassphrase(int originalPlayerId, string passPhrase, MigratePlayerDataProcess.MigrateTokenKey tokenKey)
        {
            // Clicks on the confirmation window are blocked while the request runs, so the
            // migration cannot be sent twice.
            _codeInputConfirmModalWindow.SetClickable(false);

            // Holds the error ID caught by the predicate below, so the handler that runs after it
            // can show that ID.
            var errorId = default(SakashoErrorId);

            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => new MigratePlayerDataProcess(null, tokenKey, passPhrase, originalPlayerId).Execute())
                .CatchIgnoreIf((SakashoException e) =>
                {
                    errorId = e.ErrorId;
                    return e.ErrorId == SakashoErrorId.GameIdAlreadyUsed ||
                        e.ErrorId == SakashoErrorId.NotRegisteredData ||
                        e.ErrorId == SakashoErrorId.CanNotReferMigrationData ||
                        e.ErrorId == SakashoErrorId.InvalidPassPhrase;
                }, _ =>
                {
                    _codeInputConfirmModalWindow.Hide();
                    _codeInputErrorModalWindow.Show(errorId);
                })
                .RethrowIfSakashoException()
                .ShowDialogIfGameException()
                .CatchIgnoreExceptionDialogCanceled(_ =>
                {
                    // The confirmation window becomes clickable again only when a shown error
                    // dialog is cancelled, so the player can retry.
                    _codeInputConfirmModalWindow.SetClickable(true);
                })
                .Subscribe(v =>
                {
                    // Success replaces the confirmation window with the finish window.
                    _codeInputConfirmModalWindow.Hide();
                    _codeInputFinishModalWindow.Show();
                })
                .AddTo(this);
        }

        /// <summary>
        /// 引き継ぎコードの確認メッセージ
        /// </summary>
        /// <param name="onOK"></param>
        private void ShowDeviceMigrateCodeAttention(Action onOK = null)
        {
            // A missing onOK is replaced with a no-op. Null cancel values give the dialog only an
            // OK button, and the two _TextKey names supply the title and body keys.
            _commonModalWindow.Show(
                GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_BASIC_CODE_ATTENTION_TITLE.ToString()),
                GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_BASIC_CODE_ATTENTION_TEXT.ToString())
                                                , CommonModalWindow.ModalType.Normal,
                CommonModalWindow.BodyTextAreaSize.Large,
                onOK: onOK ?? (() => { }), onCancel: null,
                okTextKey: _TextKey.COMMON_BUTTON_NAME_OK.ToString(),
                cancelTextKey: null
            );
        }
    }
}
