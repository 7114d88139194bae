/*
 * Options menu window that mostly routes button clicks. Some clicks raise events for the owner to
 * handle, some spawn and cache child windows, and others open support pages in a shared web view
 * or through a plain URL presenter. Initialize must run before Show, because Show reads the
 * service manager to decide which buttons appear, and the handlers use the canvas transform and
 * modal manager that Initialize stores. Opening the inquiry page sets IsOpenedInquiry, and closing
 * it refreshes the inquiry badge count, which shows or hides both badge objects.
 */
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;
using DeNA.WebViewPlus.Ui;
using Mana;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Platform;
using static Mana.Model.Config;
using Mana.Repository.MasterData;
using Mana.Service;
using Mana.Service.MainMenu.Manager;
using Mana.Service.Profile;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.MainMenu.UI
{
	public class OptionMenuModalWindow : ModalWindow
	{
		/// <summary>
		/// Every event starts with an empty delegate, so the click handlers can raise it with no
		/// subscribers without a null check.
		/// </summary>
		public event Action onGemPurchaseClicked = delegate {};

		public event Action onGemRecoverClicked = delegate {};

		public event Action onDeviceMigrateClicked = delegate {};

		public event Action onReviewClicked = delegate {};

		public event Action<bool> onPushNotificationChanged = delegate(bool a) {};

		public event Action<bool> onBroadcastChanged = delegate(bool a) {};

		/// <summary>
		/// Cleared by each Show and set once the inquiry page has been opened after that.
		/// </summary>
		public bool IsOpenedInquiry { get; private set; }

		public void Initialize(Transform screenModalCanvasTransform, MainMenuServiceManager serviceManager, ModalWindowManager modalWindowManager)
		{
			this._screenModalCanvasTransform = screenModalCanvasTransform;
			this._serviceManager = serviceManager;
			this._modalWindowManager = modalWindowManager;
			// The balance button is only ever deactivated here, for non-Japanese languages, and
			// this class never turns it back on.
			if (!LocalizationManager.Instance.IsJapanese())
			{
				this._buttonBalanceObject.SetActive(false);
			}
			this._webView.Initialize();
			// Every web view dismissal routes to _OnClosedWebView, and AddTo ties this
			// subscription to this component's lifetime.
			this._webView.OnDismissEventObservable.Subscribe(delegate(WebViewDialog _)
			{
				this._OnClosedWebView();
			}).AddTo(this);
		}

		/// <summary>
		/// The setter also latches IsOpenedInquiry for the inquiry target; other targets leave the
		/// flag as it is until the next Show.
		/// </summary>
		private SakashoGetSupportSiteUrlProcess.Target _LastOpenedTarget
		{
			get
			{
				return this._lastOpenedTarget;
			}
			set
			{
				if (value == SakashoGetSupportSiteUrlProcess.Target.Inquiry)
				{
					this.IsOpenedInquiry = true;
				}
				this._lastOpenedTarget = value;
			}
		}

		/// <summary>
		/// Must be set before the first credits click, because the credit window is built once with
		/// the value current at that moment and is not rebuilt later.
		/// </summary>
		public void SetCreditTextNum(int creditTextNum)
		{
			this._creditTextNum = creditTextNum;
		}

		public override void Show()
		{
			this.IsOpenedInquiry = false;
			// Activates the object directly rather than calling base.Show, then drives the open
			// animations itself.
			base.CachedGameObject.SetActive(true);
			this._platformButtonObject.SetActive(this._serviceManager.VariousRepository.IsPlatformActive());
			this._reviewButtonObject.SetActive(this._serviceManager.VariousRepository.IsReviewInductionActive());
			bool isJapanese = LocalizationManager.Instance.IsJapanese();
			this._buttonSCTObject.SetActive(isJapanese);
			this._buttonFSCObject.SetActive(isJapanese);
			if (this._windowAnimatorHandler != null)
			{
				// The back key handler is pushed only after the open animation completes, and only
				// when an animator handler exists; without one, this window registers no back key
				// handler.
				this._windowAnimatorHandler.Play(ModalWindow.WindowTrigger.Open.ToString(), delegate
				{
					this._backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(new Action(this.BackKeyHide), true);
				}, false);
			}
			if (this._windowBackAnimatorHandler != null)
			{
				this._windowBackAnimatorHandler.Play(ModalWindow.WindowBackTrigger.Open.ToString(), false);
			}
		}

		/// <summary>
		/// When a footer button is assigned, the back key first acts as a footer click, then hides
		/// the window and clears the touch guard.
		/// </summary>
		private void BackKeyHide()
		{
			if (this._mainMenuFooterButton != null)
			{
				this._mainMenuFooterButton.OnFooterButtonClicked();
			}
			this.Hide();
			GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
		}

		public override void Hide()
		{
			base.Hide();
		}

		public void SetBadgeActive(bool active)
		{
			this._footerBadgeObject.SetActive(active);
			this._buttonBadgeObject.SetActive(active);
		}

		public void OnPlayerInfoButtonClicked()
		{
			// Each child window is spawned and initialized on its first click, then reused on
			// later clicks.
			if (this._playerInfoModalWindow == null)
			{
				this._playerInfoModalWindow = CommonUITools.SpawnPrefab<PlayerInfoModalWindow>(this._playerInfoModalWindowPrefab, this._screenModalCanvasTransform, true);
				this._playerInfoModalWindow.Initialize(this._screenModalCanvasTransform, this._serviceManager);
			}
			this._playerInfoModalWindow.Show();
		}

		public void OnPlayerSettingButtonClicked()
		{
			if (this._playerSettingModalWindow == null)
			{
				this._playerSettingModalWindow = CommonUITools.SpawnPrefab<PlayerSettingModalWindow>(this._playerSettingModalWindowPrefab, this._screenModalCanvasTransform, true);
				// Adds this window's handler lists as they stand now, so subscribers added to this
				// window later are not reached through the child.
				this._playerSettingModalWindow.onPushNotificationChanged += this.onPushNotificationChanged;
				this._playerSettingModalWindow.onBroadcastChanged += this.onBroadcastChanged;
				this._playerSettingModalWindow.Initialize(this._screenModalCanvasTransform);
			}
			this._playerSettingModalWindow.Show();
		}

		public void OnModelChangeClicked()
		{
			this.onDeviceMigrateClicked();
		}

		public void OnHelpClicked()
		{
			// The help URL is read from a per-language key, so a language string X reads
			// HELP_PAGE_URL_X.
			string currentLanguageString = LocalizationManager.Instance.GetCurrentLanguageString();
			VariousRepository variousRepository = new VariousRepository();
			string key = "HELP_PAGE_URL_" + currentLanguageString;
			string url = variousRepository.Value(key);
			GameSceneSingleton<WebViewPresenter>.Instance.OpenURL(url);
		}

		public void OnBalanceClicked()
		{
			// Sakasho exceptions are rethrown, and game exceptions show a retry dialog, before any
			// balance reaches this handler.
			this._GetVirtualCurrencyRemaining().RethrowIfSakashoException().ShowDialogIfGameException(ExceptionDialogType.Retry).Subscribe(delegate(BalanceEntryContainer a)
			{
				// Only the first entry is read, matching the single currency id requested; an
				// empty list throws here.
				TeldaRel.Transaction.Balance balance = a.EntryList[0];
				int paid = balance.Paid;
				int free = balance.Free;
				int total = balance.Total;
				// Arguments fill placeholders in the order total {0}, paid {1}, free {2}.
				string message = string.Format("<size=28>パワージェム/所持数:{0}</size>\n<size=20>内訳</size>\n有償購入数:{1}\n無償付与数:{2}\n\n<size=20>※仮想通貨は先に入手されたものから消費します。</size>", new object[]
				{
					total,
					paid,
					free
				});
				CommonModalWindow modal = this._modalWindowManager.Get<CommonModalWindow>();
				modal.Initialize();
				modal.BodyText.alignment = TextAnchor.MiddleCenter;
				modal.Show("仮想通貨残高情報", message, CommonModalWindow.ModalType.Normal, CommonModalWindow.BodyTextAreaSize.Small, delegate
				{
					modal.Hide();
				}, null, null, null, true);
			}).AddTo(this);
		}

		public void OnGemPurchaseButtonClicked()
		{
			this.onGemPurchaseClicked();
		}

		public void OnGemRecoverButtonClicked()
		{
			this.onGemRecoverClicked();
		}

		public void OnMailClicked()
		{
			this._OpenWebView(SakashoGetSupportSiteUrlProcess.Target.Opinion);
		}

		public void OnPlatformClicked()
		{
			// The message is looked up before the call and captured by the callback handed to
			// OpenAchievement, which shows it in a common dialog.
			string message = LocalizationManager.Instance.GetText("COMMON_PLATFORM_ANDROID_ERROR_DIALOG_MESSAGE", new object[0]);
			GameSingleton<PlatformAchievementManager>.Instance.OpenAchievement(delegate
			{
				CommonModalWindow modal = this._modalWindowManager.Get<CommonModalWindow>();
				modal.Show(LocalizationManager.Instance.GetText("COMMON_PLATFORM_ERROR_DIALOG_TITLE", new object[0]), message, CommonModalWindow.ModalType.Normal, CommonModalWindow.BodyTextAreaSize.Small, delegate
				{
					modal.Hide();
				}, null, null, null, true);
			});
			GameSingleton<PlatformAchievementManager>.Instance.SyncAchievements();
		}

		public void OnSupportClicked()
		{
			this._OpenWebView(SakashoGetSupportSiteUrlProcess.Target.Inquiry);
		}

		public void OnSubCreditClicked()
		{
			if (this._creditModalWindow == null)
			{
				this._creditModalWindow = CommonUITools.SpawnPrefab<CreditModalWindow>(this._creditModalWindowPrefab, this._screenModalCanvasTransform, true);
				this._creditModalWindow.Initialize(this._creditTextNum);
			}
			this._creditModalWindow.Show();
		}

		public void OnSubCopyrightClicked()
		{
			this._OpenWebView(SakashoGetSupportSiteUrlProcess.Target.License);
		}

		/// <summary>
		/// Japanese users get the agreement page in the web view; others get a fixed English URL
		/// opened directly, which leaves _LastOpenedTarget unchanged.
		/// </summary>
		public void OnSubTertnsOfServiceClicked()
		{
			if (LocalizationManager.Instance.IsJapanese())
			{
				this._OpenWebView(SakashoGetSupportSiteUrlProcess.Target.Agreement);
			}
			else
			{
				string eula_EN = URL.EULA_EN;
				GameSceneSingleton<WebViewPresenter>.Instance.OpenURL(eula_EN);
			}
		}

		public void OnSubPrivacyPolicyClicked()
		{
			// Same language split as the terms of service: web view target for Japanese, a fixed
			// English URL otherwise.
			if (LocalizationManager.Instance.IsJapanese())
			{
				this._OpenWebView(SakashoGetSupportSiteUrlProcess.Target.PrivacyPolicy);
			}
			else
			{
				string pp_EN = URL.PP_EN;
				GameSceneSingleton<WebViewPresenter>.Instance.OpenURL(pp_EN);
			}
		}

		public void OnSubSCTClicked()
		{
			this._OpenWebView(SakashoGetSupportSiteUrlProcess.Target.TokushoHo);
		}

		public void OnSubFSClicked()
		{
			this._OpenWebView(SakashoGetSupportSiteUrlProcess.Target.FundSettlement);
		}

		public void OnSubReviewClicked()
		{
			this.onReviewClicked();
		}

		/// <summary>
		/// Needs the player setting window to exist; it stays null until
		/// OnPlayerSettingButtonClicked has run once.
		/// </summary>
		public void OnOSServiceDisabledError()
		{
			CommonModalWindow modal = this._modalWindowManager.Get<CommonModalWindow>();
			modal.Show(LocalizationManager.Instance.GetText("PUSH_NOTIFICATION_OS_SETTING_DISABLED_TITLE", new object[0]), LocalizationManager.Instance.GetText("PUSH_NOTIFICATION_OS_SETTING_DISABLED_MESSAGE", new object[0]), CommonModalWindow.ModalType.Normal, CommonModalWindow.BodyTextAreaSize.Small, delegate
			{
				modal.Hide();
			}, null, null, null, true);
			this._playerSettingModalWindow.DisableNotificationToggle();
		}

		private void _OpenWebView(SakashoGetSupportSiteUrlProcess.Target target)
		{
			TimeSpan interval = TimeSpan.FromSeconds(0.5);
			// The target is recorded only after Open emits, so an open that never emits keeps the
			// previous target.
			Observable.ReturnUnit().ThrottleFirst(interval).SelectMany((Unit _) => this._webView.Open(target, string.Empty)).Subscribe(delegate(Unit _)
			{
				this._LastOpenedTarget = target;
			}).AddTo(this);
		}

		private IObservable<BalanceEntryContainer> _GetVirtualCurrencyRemaining()
		{
			// Defer builds the request at subscription time, so each subscription sends a new
			// balance request.
			return Observable.Defer<BalanceEntryContainer>(delegate
			{
				SakashoGetCurrencyRemainingProcess sakashoGetCurrencyRemainingProcess = new SakashoGetCurrencyRemainingProcess();
				int gemCurrencRepo = 100;
				return sakashoGetCurrencyRemainingProcess.StartProcess(new int[]
				{
					gemCurrencRepo
				});
			});
		}

		private void _OnClosedWebView()
		{
			// Only closing the inquiry page refreshes the badge, and it forces a reload so new
			// responses are counted.
			if (this._LastOpenedTarget == SakashoGetSupportSiteUrlProcess.Target.Inquiry)
			{
				this._UpdateInquiryResponseCount(true);
			}
		}

		private void _UpdateInquiryResponseCount(bool shouldReload)
		{
			PlayerGetCommonBadgeCountService playerGetCommonBadgeCountService = new PlayerGetCommonBadgeCountService();
			playerGetCommonBadgeCountService.GetInquiriesBadgeCount(shouldReload).Subscribe(delegate(int num)
			{
				// Any positive count shows both the footer badge and the button badge, and zero
				// hides both.
				this.SetBadgeActive(num > 0);
			}).AddTo(this);
		}

		[SerializeField]
		private GameObject _playerInfoModalWindowPrefab;

		[SerializeField]
		private GameObject _playerSettingModalWindowPrefab;

		[SerializeField]
		private GameObject _footerBadgeObject;

		[SerializeField]
		private GameObject _buttonBadgeObject;

		[SerializeField]
		private GameObject _buttonBalanceObject;

		[SerializeField]
		private GameObject _buttonSCTObject;

		[SerializeField]
		private GameObject _buttonFSCObject;

		[SerializeField]
		private GameObject _creditModalWindowPrefab;

		[SerializeField]
		private MainMenuFooterButton _mainMenuFooterButton;

		[SerializeField]
		private GameObject _platformButtonObject;

		[SerializeField]
		private GameObject _reviewButtonObject;

		private SakashoGetSupportSiteUrlProcess.Target _lastOpenedTarget;

		private Transform _screenModalCanvasTransform;

		private PlayerInfoModalWindow _playerInfoModalWindow;

		private PlayerSettingModalWindow _playerSettingModalWindow;

		private CreditModalWindow _creditModalWindow;

		/// <summary>
		/// Created along with the component but needs Initialize to set it up before any Open call.
		/// </summary>
		private SakashoWebView _webView = new SakashoWebView();

		private MainMenuServiceManager _serviceManager;

		private ModalWindowManager _modalWindowManager;

		private int _creditTextNum;
	}
}
