/*
 * Builds the title scene's debug window, with these sections: a header with build and player
 * identifiers, platform achievement controls, resets for two stored flags, a property-violation
 * event trigger, a Facebook init and login button, and Twitter status, link, unlink and migrate
 * actions. SetupDebugData caches version and serial code values, and SetupDebugMenu adds the items
 * and keeps the sequence ids of the header and sign-in status labels so their text can be
 * rewritten later. Every GUI draw rebuilds the header into the first label. The sign-in label
 * changes only when RefreshStatusText runs after a sign-in, sign-out or achievement. Asynchronous
 * calls are UniRx observables whose subscriptions are tied to this component with AddTo.
 */
namespace Mana.GameComponent.ManaDebug.DebugMenu {

    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using MIDEFEN.DomainEvents;
    using MIDEFEN.Domain.TransactionObject.SakashoLinkWithTwitter;
    using MIDEFEN.Domain.TransactionObject.SakashoUnlinkTwitter;
    using TeldaRel;
    using TeldaRel.PlatformGame;
    using TeldaRel.Transaction;
    using Facebook.Unity;
    using GuardProperty;
    using Mana.Framework.Exception;
    using Mana.Framework.GameComponent;
    using Mana.Framework.Login;
    using Mana.Framework.UI;
    using Mana.GameComponent.Platform;
    using Mana.Service;
    using PreferenceAccessor;
    using SerialCodeLib;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;
    using UniRx;
    using UnityEngine.SceneManagement;

    public class TitleSceneDebug : SceneDebug {

        /// <summary>
        /// One accessor per menu, used by sign-in, sign-out, achievements and the status text, so
        /// the label reflects the same object the actions go through.
        /// </summary>
        private PlatformGameAccessor _gameAccessor = new PlatformGameAccessor();

        /// <summary>
        /// Sequence id returned by AddLabel for the header; _DrawDebugMenuOnGUI rewrites that
        /// item's text on every draw.
        /// </summary>
        private uint _commonMenuSeq;
        private string _buildNoText;
        private string _commitHashText;
        private string _versionText;
        private BuildSerialCode _buildSerialCode;
        /// <summary>
        /// Sequence id of the sign-in status label, rewritten only by RefreshStatusText.
        /// </summary>
        private uint _gameStatusTextId;

        public TitleSceneDebug() {}

        /// <summary>
        /// Reads build number, commit hash, version string and build serial code once, so each
        /// header rebuild reuses these cached values.
        /// </summary>
        protected override void SetupDebugData() {
            _buildNoText = Version.Build;
            _commitHashText = Version.LastCommitHash;
            _versionText = Version.Organized;
            _buildSerialCode = BuildSerialCode.Get(true);
        }

        protected override Alignment _GetDebugButtonAlignment() {
            return Alignment.TopRight;
        }
        

        protected override void SetupDebugMenu() {
            _commonMenuSeq = AddLabel("Common Menu");
            AddButton("Close", () => SwitchDebugWindow(false));
            AddButton("FPS\nON/OFF", () => { SHOW_FPS = !SHOW_FPS; SwitchDebugWindow(false); });

            AddLabel("Achievement Menu (Android/iOS)");
            // The text is computed here from the accessor's current sign-in state and changes
            // afterwards only through RefreshStatusText.
            _gameStatusTextId = AddLabel(_GetPlatformGameStatusText());
            AddButton("Sign in", _SignIn);
            AddButton("Sign out\n(Android Only)", _SignOut);
            AddButton("Show List", _Show);
            AddLine();
            AddInputField("Achieve", (achievementId) => _Achieve(achievementId), string.Empty);
            AddButton("Sync", _SyncAchievements);
            AddButton("Achieved \nBy Mission", _ShowAchievedKeys);
            AddButton("Achieved \nBy Platform", _LoadAchievedKeys);
            AddLine();
            // Both reset buttons write false for their preference key and call Save right after.
            AddButton("Reset\nSignin Flg", () => {
                PreferenceAccessor.Instance.SetBool(PlayerPreferenceKey.PlatformSignedIn.ToString(), false);
                PreferenceAccessor.Instance.Save();
            });
            AddButton("Reset\nRecommend Flg", () => {
                PreferenceAccessor.Instance.SetBool(PlayerPreferenceKey.PlatformSignInRecommended.ToString(), false);
                PreferenceAccessor.Instance.Save();
            });

            AddLine();
            AddButton("Send\nProp. Violation", () => {
                // StackTrace(true) captures file and line info, so handlers of the event receive
                // the location of this button handler.
                DomainEvents.Raise(new PropertyViolationEvent() { StackTrace = new StackTrace(true) });
            });

            AddLabel("Facebook");
            AddButton("Init", () => {
                // Once FB.Init calls back, the app is activated and a login is requested with only
                // the public_profile read permission; the login result is ignored.
                FB.Init(delegate() {
                    FB.ActivateApp();

                    var perms = new List<string>() { "public_profile" };
                    FB.LogInWithReadPermissions(perms, delegate (ILoginResult loginResult) {
                    });
                });
            });

            AddLabel("Twitter");
            AddButton("Check\nStatus", () => {
                SwitchDebugWindow(false);
                // Closes the window, then runs the status request under the connecting overlay;
                // game exceptions get a retry-or-cancel dialog and a cancel is caught and dropped,
                // so the toast shows only when a result arrives. Link, Unlink and Migrate use the
                // same chain.
                Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => new SakashoGetTwitterLinkageStatusProcess().StartProcess())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
                .CatchIgnoreExceptionDialogCanceled(e => { })
                .Subscribe(result => {
                    Toast.Show("Twitter Link Status: " + result.linkage);
                })
                .AddTo(this);
            });
            AddButton("Link", () => {
                SwitchDebugWindow(false);
                Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => new SakashoLinkWithTwitterProcess().StartProcess(false))
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
                .CatchIgnoreExceptionDialogCanceled(e => { })
                .Subscribe(result => {
                    Toast.Show("Twitter Link Done");
                })
                .AddTo(this);
            });
            AddButton("Unlink", () => {
                SwitchDebugWindow(false);
                Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => new SakashoUnlinkTwitterProcess().StartProcess())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
                .CatchIgnoreExceptionDialogCanceled(e => { })
                .Subscribe(result => {
                    Toast.Show("Twitter Unlink Done");
                })
                .AddTo(this);
            });
            AddButton("Migrate", () => {
                SwitchDebugWindow(false);
                // Migration goes through Execute with the Twitter token key; the other arguments
                // are null, an empty string and 0.
                Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => new MigratePlayerDataProcess(
                    null,
                    MigratePlayerDataProcess.MigrateTokenKey.Twitter,
                    string.Empty,
                    0).Execute())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
                .CatchIgnoreExceptionDialogCanceled(e => { })
                .Subscribe(result => {
                    Toast.Show("Migrate Done");
                })
                .AddTo(this);
            });
        }

        protected override void _DrawDebugMenuOnGUI()
        {
            // The base menu is drawn first, then the header text is replaced, so version, serial
            // code and the current PlayerId refresh on every GUI pass without rebuilding the menu.
            base._DrawDebugMenuOnGUI();
            string commonLabelText = _GetCommonLabelText();
            _ChangeItemName(_commonMenuSeq, commonLabelText);
        }

        private string _GetCommonLabelText() {
            // Four lines; the last has no trailing newline, so the label ends on the serial code
            // line.
            StringBuilder commonTxtBuilder = new StringBuilder();
            commonTxtBuilder.AppendFormat("GameId: {0}, PlayerId {1}\n", Version.GameId, SakashoLoginSetting.PlayerId);
            commonTxtBuilder.AppendFormat("PhotonAppID: {0}\n", PhotonNetwork.PhotonServerSettings.AppID);
            commonTxtBuilder.AppendFormat("Version: {0}, Build: {1} [{2}]\n", _versionText, _buildNoText, _commitHashText);
            commonTxtBuilder.AppendFormat("SerialCode: {0}, IsValid: {1}", _buildSerialCode.Value, _buildSerialCode.IsValid);
            return commonTxtBuilder.ToString();
        }

        private string _GetPlatformGameStatusText() {
            // Yields "Sign in: ON" or "Sign in: OFF" from IsSignedIn.
            return "Sign in: " + ((_gameAccessor.IsSignedIn) ? "ON" : "OFF");
        }

        public void RefreshStatusText() {
            // Needed because the status label is otherwise set only when the menu is built.
            _ChangeItemName(_gameStatusTextId, _GetPlatformGameStatusText());
        }

        private void _SignIn() {
            // Unlike _SignOut, closes the debug window before starting; the label is refreshed
            // only in the success callback.
            SwitchDebugWindow(false);
            _gameAccessor.SignIn()
                .Subscribe(_ => {
                    UnityEngine.Debug.LogWarning("# ゲームサービスへのサインインが完了しました");
                    Toast.Show("サインイン完了");
                    RefreshStatusText();
                })
                .AddTo(this);
        }

        private void _SignOut() {
            // No error handler is subscribed, so only a successful sign-out produces the log,
            // toast and label refresh.
            _gameAccessor.SignOut()
                .Subscribe(_ => {
                    UnityEngine.Debug.LogWarning("# ゲームサービスへのサインアウトが完了しました");
                    Toast.Show("サインアウト完了");
                    RefreshStatusText();
                })
                .AddTo(this);
        }

        private void _Show() {
            _gameAccessor.ShowAchievementsUI();
        }

        private void _Achieve(string achievementId) {
            // Null or empty ids stop here with a failure toast and no platform call.
            if (string.IsNullOrEmpty(achievementId)) {
                Toast.Show("失敗:AchievementIdが空です");
                return;
            }

            _gameAccessor.Achieve(achievementId)
                .Subscribe(_ => {
                    UnityEngine.Debug.LogWarning("# ゲームサービスへの実績達成が完了しました: " + achievementId);
                    Toast.Show("実績達成完了:" + achievementId);
                    RefreshStatusText();
                })
                .AddTo(this);
        }

        private void _SyncAchievements() {
            GameSingleton<PlatformAchievementManager>.Instance.SyncAchievements();
        }

        private void _ShowAchievedKeys() {
            // Synchronous lookup joined one key per line, so an empty list shows only the heading
            // text.
            List<string> achievedKeys = GameSingleton<PlatformAchievementManager>.Instance.SearchAchievementKeyListByAchievedMission();
            string text = string.Join("\n", achievedKeys.ToArray());
            Toast.Show("達成ミッションに対応する実績キー:\n" + text);
        }

        private void _LoadAchievedKeys() {
            GameSingleton<PlatformAchievementManager>.Instance.LoadAchievedItems()
                .Subscribe((IAchievement[] achievements) => {
                    // Each returned IAchievement is reduced to its id before joining; the toast
                    // appears when the observable emits.
                    List<string> achievedKeys = (from achievement in achievements
                                                 select achievement.id).ToList();
                    string text = string.Join("\n", achievedKeys.ToArray());
                    Toast.Show("達成済のプラットフォーム実績キー:\n" + text);
                })
                .AddTo(this);
        }
    }
}
