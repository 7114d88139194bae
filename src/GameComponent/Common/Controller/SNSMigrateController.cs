/*
 * Drives the SNS device-migration UI: it spawns one instance of each modal prefab under a shared
 * root and routes their button events to the Facebook and Twitter helpers. Initialize must run
 * first, because every other method uses the windows and helpers it wires up. CheckSNSLink queries
 * the server for both link states and only then opens the SNS list window. A Facebook or Twitter
 * "execute" ends at the code input confirm window, and its Yes button starts the server-side
 * migration. Each request's subscription is kept in one CompositeDisposable, which is cleared
 * before a new request starts.
 */
using TeldaRel.Reactive.Core;
using Mana.Framework.Exception;
using Mana.Framework.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.DeviceMigrate;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Common.Controller
{
    public class SNSMigrateController : GameBehaviour
    {
        #region editor

        /// <summary>
        /// Every prefab below is instantiated once, as a child of this transform, by Initialize.
        /// </summary>
        [SerializeField]
        private Transform _modalRootTransform;
        [SerializeField]
        private GameObject _commonModalWindowPrefab;
        [SerializeField]
        private GameObject _deviceMigrateSNSListModalWindowPrefab;
        [SerializeField]
        private GameObject _deviceMigrateSNSCooperationReleaseModalWindowPrefab;
        [SerializeField]
        private GameObject _deviceMigrateSNSCooperationConfirmModalWindowPrefab;
        [SerializeField]
        private GameObject _codeInputConfirmModalWindowPrefab;
        [SerializeField]
        private GameObject _codeInputFinishModalWindowPrefab;

        #endregion

        /// <summary>
        /// These stay null until Initialize has run; each is a single shared instance that both
        /// helpers also receive.
        /// </summary>
        private CommonModalWindow _commonModalWindow;
        private DeviceMigrateSNSModalWindow _deviceMigrateSNSListModalWindow;
        private SNSUnLinkConfirmWindow _snsUnlinkWindow;
        private DeviceMigrateSNSConfirmWindow _deviceMigrateSNSConfirmWindow;
        private CodeInputConfirmModalWindow _codeInputConfirmModalWindow;
        private CodeInputFinishModalWindow _codeInputFinishModalWindow;
        /// <summary>
        /// Cleared before each new request, so only the most recently started server call keeps a
        /// live subscription.
        /// </summary>
        private UniRx.CompositeDisposable disposable = new UniRx.CompositeDisposable();
        private bool _initialize = false;

        private FacebookMigrateHelper _facebookHelper = new FacebookMigrateHelper();
        private TwitterMigrateHelper _twitterHelper = new TwitterMigrateHelper();
        /// <summary>
        /// Starts as an empty action, so the list window's onClosed handler does nothing unless
        /// this is replaced before Initialize subscribes it.
        /// </summary>
        private System.Action _onClosed = () => { };

        public void Initialize(bool snsPrepareMode)
        {
            // A second call returns here, so windows are never spawned twice and a later
            // snsPrepareMode value is ignored.
            if (_initialize)
            {
                return;
            }
            _initialize = true;

            _deviceMigrateSNSListModalWindow =
                CommonUITools.SpawnPrefab<DeviceMigrateSNSModalWindow>(_deviceMigrateSNSListModalWindowPrefab, _modalRootTransform);
            _deviceMigrateSNSListModalWindow.Initialize(snsPrepareMode);
            _deviceMigrateSNSListModalWindow.onClosed += _onClosed;
            // The attention button passes a null callback, so closing the caution window only
            // hides it.
            _deviceMigrateSNSListModalWindow.onAttention += () => ShowSNSCautionWindow(null);
            _deviceMigrateSNSListModalWindow.onClickFacebookPrepare += _OnClickFacebookPrepare;
            _deviceMigrateSNSListModalWindow.onClickTwitterPrepare += _OnClickTwitterPrepare;
            _deviceMigrateSNSListModalWindow.onClickFacebookExecute += _OnClickFacebookExecute;
            _deviceMigrateSNSListModalWindow.onClickTwitterExecute += _OnClickTwitterExecute;

            _snsUnlinkWindow = CommonUITools.SpawnPrefab<SNSUnLinkConfirmWindow>(_deviceMigrateSNSCooperationReleaseModalWindowPrefab, _modalRootTransform);
            _snsUnlinkWindow.Initialize();
            _deviceMigrateSNSConfirmWindow = CommonUITools.SpawnPrefab<DeviceMigrateSNSConfirmWindow>(_deviceMigrateSNSCooperationConfirmModalWindowPrefab, _modalRootTransform);
            _deviceMigrateSNSConfirmWindow.Initialize();
            _codeInputConfirmModalWindow = CommonUITools.SpawnPrefab<CodeInputConfirmModalWindow>(_codeInputConfirmModalWindowPrefab, _modalRootTransform);
            _codeInputConfirmModalWindow.Initialize();
            // Yes on the code input confirm window leads to the server migration in
            // OnClickCreatePlayerFromSns, whichever SNS opened it.
            _codeInputConfirmModalWindow.onClickYes += OnClickCreatePlayerFromSns;
            _codeInputFinishModalWindow = CommonUITools.SpawnPrefab<CodeInputFinishModalWindow>(_codeInputFinishModalWindowPrefab, _modalRootTransform);
            _codeInputFinishModalWindow.Initialize();
            _commonModalWindow = CommonUITools.SpawnPrefab<CommonModalWindow>(_commonModalWindowPrefab, _modalRootTransform);
            _commonModalWindow.Initialize();

            // Must come after all the spawns above, since the helpers keep these references and
            // would otherwise hold nulls.
            _facebookHelper.Initialize(_commonModalWindow, _deviceMigrateSNSListModalWindow, _deviceMigrateSNSConfirmWindow,
                _codeInputConfirmModalWindow, _snsUnlinkWindow);
            _twitterHelper.Initialize(_commonModalWindow, _deviceMigrateSNSListModalWindow, _deviceMigrateSNSConfirmWindow,
                _codeInputConfirmModalWindow, _snsUnlinkWindow);
        }

        public void ShowSNSCautionWindow(System.Action callback)
        {
            // Both helpers were given the same common modal window, so the Facebook helper can
            // show the caution for either SNS.
            _facebookHelper.ShowSNSCautionWindow(callback);
        }

        public void CheckSNSLink()
        {
            disposable.Clear();
            // Queries Facebook first and Twitter second through SelectMany, so a failure in the
            // Facebook step skips the Twitter query and the list window.
            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => new Mana.Service.SakashoGetFacebookLinkageStatusProcess().StartProcess())
                .Do(result =>
                {
                    // The Facebook user id is kept in the helper for later Facebook steps.
                    _facebookHelper.SetFacebookUserId(result.uid);
                    _deviceMigrateSNSListModalWindow.SetFacebookLinkState(result.linkage);
                })
                .SelectMany(_ => new Mana.Service.SakashoGetTwitterLinkageStatusProcess().StartProcess())
                .Do(result =>
                {
                    _deviceMigrateSNSListModalWindow.SetTwitterLinkState(result.linkage);
                })
                .RethrowIfSakashoException()
                .ShowDialogIfGameException()
                .CatchIgnoreExceptionDialogCanceled(e => { })
                .Subscribe(_ =>
                {
                    // Reached only after both link states have been set, so the list never opens
                    // with one state stale.
                    _deviceMigrateSNSListModalWindow.Show();
                })
                .AddTo(disposable);
        }

        private void _OnClickFacebookExecute()
        {
            // A successful login leads to the confirm window and then to code input tagged
            // FacebookToken; any other login result shows the cancel window instead.
            _facebookHelper.Login((loginResult, value) =>
             {
                 if (loginResult == Mana.Service.FacebookService.LoginResult.Success)
                 {
                     _facebookHelper.ShowMigrageConfirmWindow(() =>
                     {
                         _codeInputConfirmModalWindow.Show(Mana.Framework.Login.MigratePlayerDataProcess.MigrateTokenKey.FacebookToken);
                     });
                 }
                 else
                 {
                     _facebookHelper.ShowMigrateCancelWindow(null);
                 }
             });
        }

        private void _OnClickFacebookPrepare(bool linkage)
        {
            // If not yet linked, the user confirms before linking; if already linked, the helper's
            // unlink flow runs at once.
            if (linkage == false)
            {
                _facebookHelper.ShowMigrageConfirmWindow(() =>
                {
                    _facebookHelper.LinkFacebook();
                });
            }
            else
            {
                _facebookHelper.UnlinkFacebook();
            }
        }

        private void _OnClickTwitterExecute()
        {
            // Unlike Facebook, no login happens here; the confirm window leads straight to code
            // input tagged Twitter.
            _twitterHelper.ShowMigrageConfirmWindow(() =>
            {
                _codeInputConfirmModalWindow.Show(Mana.Framework.Login.MigratePlayerDataProcess.MigrateTokenKey.Twitter);
            });
        }

        private void _OnClickTwitterPrepare(bool linkage)
        {
            if (linkage == false)
            {
                _twitterHelper.ShowMigrageConfirmWindow(() =>
                {
                    _twitterHelper.LinkTwitter();
                });
            }
            else
            {
                _twitterHelper.UnlinkTwitter();
            }
        }

        /// <summary>
        /// 確認入力モーダルのはいボタンを押下した時の処理
        /// </summary>
        private void OnClickCreatePlayerFromSns(int originalPlayerId, string text, Mana.Framework.Login.MigratePlayerDataProcess.MigrateTokenKey tokenKey)
        {
            // The input window is hidden and any earlier pending request is disposed before the
            // migration request starts.
            this._codeInputConfirmModalWindow.Hide();
            this.disposable.Clear();
            // Only the Facebook key gets a token from the helper; for Twitter it stays an empty
            // string.
            var accessToken = string.Empty;
            if (tokenKey == Framework.Login.MigratePlayerDataProcess.MigrateTokenKey.FacebookToken)
            {
                accessToken = _facebookHelper.GetFacebookAccessToken();
            }
            // Errors are tested in order: a missing platform shows the player-not-found window,
            // the listed Sakasho error id and TeldaRel Operation errors show the cancel window,
            // and anything else falls to the generic Sakasho and game-exception dialogs.
            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => new Mana.Framework.Login.MigratePlayerDataProcess(null, tokenKey, accessToken).Execute())
                .CatchIgnoreIf(
                    (TeldaRel.Transaction.SakashoException se) => se.ErrorId == SakashoErrorId.NO_SUCH_PLATFORM,
                    e => _facebookHelper.ShowPlayerNotExistWindow(null))
                .CatchIgnoreIf(
                    (TeldaRel.Transaction.SakashoException se) => (int)(se.ErrorId) == 254,
                    e => _facebookHelper.ShowMigrateCancelWindow(null))
                .CatchIgnoreIf((TeldaRel.TeldaRelException de) => de.ErrorType == TeldaRel.TeldaRelErrorType.Operation,
                    e => _facebookHelper.ShowMigrateCancelWindow(null))
                .RethrowIfSakashoException()
                .ShowDialogIfGameException()
                .CatchIgnoreExceptionDialogCanceled(e => { })
                .Subscribe(result =>
                {
                    // The finish window opens only when the migration completes without any of the
                    // errors above.
                    this._codeInputFinishModalWindow.Show();
                })
                .AddTo(disposable);
        }
    }
}
