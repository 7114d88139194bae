/*
 * Links the current player to Twitter, unlinks it, or asks the player to confirm moving to the
 * player data tied to a Twitter login, all through the windows and _disposable that it inherits
 * from SNSMigrateHelper. Each operation runs one Rx chain behind a connecting overlay, lets game
 * errors show a retry or cancel dialog, and updates the SNS list window's Twitter link state when
 * the operation succeeds.
 */
using System;
using UniRx;
using TeldaRel;
using TeldaRel.Reactive.Core;
using TeldaRel.Transaction;
using MIDEFEN.Domain.TransactionObject.SakashoLinkWithTwitter;
using Mana.Framework.Exception;
using Mana.Framework.UI;
using Mana.Service;
using Mana.Framework.Login;
using static MIDEFEN.Domain.TransactionObject.SakashoGetPlayerData;
using MIDEFEN.Domain.TransactionObject.SakashoUnlinkTwitter;

namespace Mana.GameComponent.Common.Controller
{
    public class TwitterMigrateHelper : SNSMigrateHelper
    {
        /// <summary>
        /// 他プレイヤーデータからのtwitter連携
        /// </summary>
        public void LinkTwitter()
        {
            // Clearing first disposes any earlier subscription, so only the newest request can
            // still update the windows.
            _disposable.Clear();

            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => new SakashoLinkWithTwitterProcess().StartProcess(false))
                .CatchIgnoreIf((SakashoException se) => {
                    return (SakashoErrorId)se.ErrorId == SakashoErrorId.ID_TOKEN_INVALID;
                }, (SakashoException e) => {
                    ShowMigrateCancelWindow();
                })
                .CatchIgnoreIf((TeldaRelException de) => {
                    return de.ErrorType == TeldaRelErrorType.Network;
                }, (TeldaRelException e) => {
                    ShowMigrateCancelWindow();
                })
                .CatchIgnoreIf((SakashoException se) => {
                    // When a migration already exists, the already-migrated window appears only if
                    // the link exception has an existing player ID; otherwise the error is thrown
                    // again so later handlers get it.
                    return (SakashoErrorId)se.ErrorId == SakashoErrorId.ID_TOKEN_FAIL_MIGRATION_EXISTS;
                }, (SakashoException se) => {
                    var exception = se as SakashoLinkWithTwitterException;
                    if (exception != null) {
                        if (exception.ExistsPlayerId.HasValue) {
                            ShowMigrateCancelAlreadyMigratedWindow();
                            return;
                        }
                    }
                    throw se;
                })
                .CatchIgnore((SakashoException se) => {
                    ShowMigrateCancelWindow();
                })
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
                .CatchIgnoreExceptionDialogCanceled()
                .Do(_ => {
                    // This step runs only if the link worked, so the list shows Twitter as linked
                    // and appears again after the finish window is closed.
                    _deviceMigrateSNSListModalWindow.SetTwitterLinkState(true);
                    ShowLinkFinishWindow(() => {
                        _deviceMigrateSNSListModalWindow.Show();
                    });
                })
                .Subscribe(_ => {
                })
                .AddTo(_disposable);
        }

        /// <summary>
        /// Twitter認証から取得したid/passwordを持つプレイヤーデータでの確認モーダル表示
        /// </summary>
        private void _ConfirmTwitterMigrate(long userId)
        {
            _disposable.Clear();

            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => {
                    // The user ID is cast from long to int to match the player data request.
                    return new SakashoGetPlayerDataProcess().StartProcess(new[] { (int)userId }, null);
                })
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
                .CatchIgnoreExceptionDialogCanceled()
                .Subscribe((GetPlayerResponse result) => {
                    var userName = _GetGameUserName(userId, result);
                    var snsType = _GetSectionTitleText(SnsType.Twitter);
                    // The confirm window shows the player name from the response; choosing OK
                    // opens the code input window with the Twitter migrate token key, and cancel
                    // does nothing.
                    _deviceMigrateSNSConfirmWindow.Show(snsType, userId, userName, string.Empty,
                        okAction: () => {
                            _codeInputConfirmModalWindow.Show(MigratePlayerDataProcess.MigrateTokenKey.Twitter);
                        },
                        cancelAction: () => {});
                })
                .AddTo(_disposable);
        }

        public void UnlinkTwitter()
        {
            // The unlink request is sent only after the player confirms in the unlink window.
            ShowUnlinkWindow(SnsType.Twitter, string.Empty, () => {
                _ExecuteUnlinkTwitter();
            });
        }

        private void _ExecuteUnlinkTwitter()
        {
            _disposable.Clear();

            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => new SakashoUnlinkTwitterProcess().StartProcess())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
                .CatchIgnoreExceptionDialogCanceled()
                .Subscribe(result => {
                    // The link state is set to false only after the unlink request succeeds.
                    _deviceMigrateSNSListModalWindow.SetTwitterLinkState(false);
                    ShowUnlinkFinishWindow(() => {
                        _deviceMigrateSNSListModalWindow.Show();
                    });
                }).AddTo(_disposable);
        }
    }
}
