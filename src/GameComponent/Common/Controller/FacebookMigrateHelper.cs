using System;
using TeldaRel.Reactive.Core;
using TeldaRel.Transaction;
using static MIDEFEN.Domain.TransactionObject.SakashoGetPlayerData;
using static MIDEFEN.Domain.TransactionObject.SakashoLinkWithFacebook;
using static MIDEFEN.Domain.TransactionObject.SakashoUnlinkFacebook;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.Login;
using Mana.Framework.UI;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Service;
using UniRx;

namespace Mana.GameComponent.Common.Controller {
	//MEMO: SNS 連携処理を扱うクラス
	//      が、現在は Facebook しか連携に対応してないので...
	public class FacebookMigrateHelper : SNSMigrateHelper {
		/// <summary>
		/// Set only by a successful login and sent as-is in the link request.
		/// </summary>
		string _facebookAccessToken;
		string _facebookName;
		/// <summary>
		/// Stays zero until SetFacebookUserId is called, so an unlink started before that looks up
		/// the name for user ID 0.
		/// </summary>
		long _facebookUserId;

		public FacebookMigrateHelper () : base () {
		}

		//MEMO: 上書き引き継ぎ用
		public void SetFacebookUserId (long facebookUserId) {
			this._facebookUserId = facebookUserId;
		}

		public string GetFacebookAccessToken () {
			return _facebookAccessToken;
		}

		public void Login (Action<FacebookService.LoginResult, string> onFinished) {
			this._ExecuteFacebookLogin (onFinished);
		}

		public void LinkFacebook () {
			this._ExecuteFacebookLogin ((loginResult, value) => {
				if (loginResult == FacebookService.LoginResult.Success) {
					this._ExecuteFacebookLink ();
				} else if (loginResult == FacebookService.LoginResult.Cancel) {
					this.ShowMigrateCancelWindow (null);
				} else if (loginResult == FacebookService.LoginResult.Error) {
					this.ShowErrorWindow (value);
				}
			});
		}

		void _ExecuteFacebookLogin (Action<FacebookService.LoginResult, string> onFinished) {
			//MEMO: すでにコネクトオーバーレイ出しているので二重で出さない (ちらつくので)
			GameSingleton<TouchGuardManager>.Instance.Guard("_ExecuteFacebookLogin");
			// Every login attempt ends in a logout first, so a network session left over from an
			// earlier player is never reused for this one.
			FacebookService.Initialize (_ => {
				//MEMO: 前 fb でログインしていたときに、ユーザーを切り替えてもその fb でログインするので、
				//      unity-sdk 上でログアウトしてから Facebook にログインする
				FacebookService.LogOut ();
				FacebookService.LogIn ((loginResult, value) => {
					// The touch guard is cleared before the callback runs, so on success, cancel
					// and error alike the screen is released and the next window can take input.
					GameSingleton<TouchGuardManager>.Instance.Clear("_ExecuteFacebookLogin");
					if (loginResult == FacebookService.LoginResult.Success) {
						// The token is stored only on success; on cancel or error the token from
						// an earlier login stays in place.
						this._facebookAccessToken = value;
					}
					onFinished (loginResult, value);
				});
			});
		}

		void _ExecuteFacebookLink () {
			// Clearing first disposes any link, unlink or confirm chain still running, so only one
			// server request from this helper is live at a time.
			this._disposable.Clear ();
			Observable.ReturnUnit ()
				.UsingConnectingOverlayWith (_ => new SakashoLinkWithFacebookProcess ().StartProcess (_facebookAccessToken, false)) // コネクトオーバーレイ展開
				.CatchIgnoreIf (se => se.ErrorId == SakashoErrorId.CONFLICT_FB_USER_ID, se => {
					// このアカウントは引き継ぎ済みの旨を伝える
					var e = se as SakashoLinkWithFacebookException;
					// A conflict that carries a network user ID means that account already belongs
					// to another player, so it is shown as already migrated; any other conflict is
					// rethrown and handled as a system error below.
					if (e != null && e.FacebookUserID != null) {
						this.ShowMigrateCancelAlreadyMigratedWindow (null);
					} else {
						throw se;
					}
				})
				.RethrowIfSakashoException () // sakasho 系の例外はシステムエラーとする
				.ShowDialogIfGameException (ExceptionDialogType.RetryOrCancel) // 再試行できる例外
				.CatchIgnoreExceptionDialogCanceled (_ => {
					this.ShowMigrateCancelWindow (null);
				}) // ダイアログキャンセル時はキャンセルを伝える
				.Do (_ => {
					this._deviceMigrateSNSListModalWindow.SetFacebookLinkState (true);
					this.ShowLinkFinishWindow (()=> {
						this._deviceMigrateSNSListModalWindow.Show ();
					});
				})
				.Subscribe (_ => {})
				.AddTo (this._disposable);
		}

		/// <summary>
		/// Looks up the signed-in network name and then the game name for userId before asking the
		/// player to confirm the takeover.
		/// </summary>
		void _ConfirmFacebookMigrate (long userId, string facebookUserAccessToken) {
			this._disposable.Clear ();
			Observable.ReturnUnit ()
				.UsingConnectingOverlayWith (_ => new FacebookLinkPresenter ().GetLoginAccountUserName ()) // コネクトオーバーレイ展開
				.RethrowIf (e => e is System.Exception, e => new GameException (String.Empty, e, GameException.ReasonType.Network){ErrorCode = "F:" + 1997})
				.RethrowIfSakashoException () // sakasho 系の例外はシステムエラーとする
				.ShowDialogIfGameException (ExceptionDialogType.RetryOrCancel) // 再試行できる例外
				.CatchIgnoreExceptionDialogCanceled (e => {}) // ダイアログキャンセルは無視
				.Do(facebookName => {
					this._facebookName = facebookName;
				})
				.UsingConnectingOverlayWith (_ => new SakashoGetPlayerDataProcess ().StartProcess (new int[] { (int)userId }, null)) // 取得対象ユーザーの名前を取得
				.RethrowIfSakashoException () // sakasho 系の例外はシステムエラーとする
				.ShowDialogIfGameException (ExceptionDialogType.RetryOrCancel) // 再試行できる例外
				.CatchIgnoreExceptionDialogCanceled (e => {}) // ダイアログキャンセルは無視
				.Do (result => {
					string gameUserName = _GetGameUserName(userId, result);
				
					string snsSectionTitle = this._GetSectionTitleText(SNSMigrateHelper.SnsType.Facebook);
					
					this._deviceMigrateSNSConfirmWindow.Show (
						snsSectionTitle,
						userId,
						gameUserName,
						this._facebookName, 
						() => {
							// Only confirming opens the code input with the network token key;
							// declining does nothing.
							this._codeInputConfirmModalWindow.Show (MigratePlayerDataProcess.MigrateTokenKey.FacebookToken);
						},
						() => {
						}
					);
				})
				.Subscribe (_ => {})
				.AddTo (this._disposable);
		}

		public void UnlinkFacebook () {
			this._ExecuteFacebookLogin ((loginResult, value) => {
				if (loginResult == FacebookService.LoginResult.Success) {
					this._disposable.Clear ();
					Observable.ReturnUnit ()
						.UsingConnectingOverlayWith (_ => new FacebookLinkPresenter ().GetUserNameFromUserId (this._facebookUserId.ToString ())) // コネクトオーバーレイ展開
						.RethrowIf (e => e is System.Exception, e => new GameException (String.Empty, e, GameException.ReasonType.Network){ErrorCode = "F:" + 1997})
						.RethrowIfSakashoException () // sakasho 系の例外はシステムエラーとする
						.ShowDialogIfGameException (ExceptionDialogType.RetryOrCancel) // 再試行できる例外
						.CatchIgnoreExceptionDialogCanceled (e => {}) // ダイアログキャンセルは無視
						.Do (userName => {
							this.ShowUnlinkWindow (SNSMigrateHelper.SnsType.Facebook, userName, () => this._ExecuteUnlinkFacebook ());
						})
						.Subscribe (_ => {})
						.AddTo (this._disposable);
				} else if (loginResult == FacebookService.LoginResult.Cancel) {
					this.ShowMigrateCancelWindow (null);
				} else if (loginResult == FacebookService.LoginResult.Error) {
					this.ShowErrorWindow (value);
				}
			});
		}

		void _ExecuteUnlinkFacebook () {
			this._disposable.Clear ();
			Observable.ReturnUnit ()
				.UsingConnectingOverlayWith (_ => new SakashoUnlinkFacebookProcess ().StartProcess ()) // コネクトオーバーレイ展開
				.RethrowIfSakashoException () // sakasho 系の例外はシステムエラーとする
				.ShowDialogIfGameException (ExceptionDialogType.RetryOrCancel) // 再試行できる例外
				.CatchIgnoreExceptionDialogCanceled (e => {}) // ダイアログキャンセルは無視
				.Do (result => {
					// The list window is updated only after the server call succeeds; a canceled
					// retry dialog leaves the link state unchanged.
					this._deviceMigrateSNSListModalWindow.SetFacebookLinkState (false);
					this.ShowUnlinkFinishWindow (() => {
						this._deviceMigrateSNSListModalWindow.Show ();
					});
				})
				.Subscribe (_ => {})
				.AddTo (this._disposable);
		}
	}
}
