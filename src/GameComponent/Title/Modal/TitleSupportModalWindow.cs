/*
 * Support menu on the title screen. Its buttons open support pages in one shared in-app web view.
 * The terms page opens in-app only for Japanese and through WebViewPresenter otherwise, and the
 * cache button opens the delete-confirm modal. A badge shows whether inquiry replies are waiting:
 * it is fetched on each Show, and fetched again with reload when the web view closes after the
 * inquiry page was the last one opened. IsOpenedInquiry records whether that page was opened since
 * the window was last shown.
 */
using System;

using Mana.Library.Animation;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Framework.GameComponent;
using Mana.Framework.Lozalization;
using Mana.Service;
using static Mana.Model.Config;
using Mana.Service.Profile;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Title.Modal
{
	/// <summary>
	/// サポートモーダルウィンドウ
	/// </summary>
	public class TitleSupportModalWindow : ModalWindow
	{
		[SerializeField]
		private ScreenAnimatorHandler _footerAnimatorHandler;

		// ボタン一覧
		[SerializeField]
		private UIGameButton _informationButton;  // お知らせ
		[SerializeField]
		private UIGameButton _opinionButton;	  // ご意見・ご要望
		[SerializeField]
		private UIGameButton _inquiryButton;	  // お問い合わせ
		[SerializeField]
		private UIGameButton _agreementButton;    // 利用規約
		[SerializeField]
		private UIGameButton _deleteCacheButton;	// 情報を初期化（キャッシュ削除）

		[SerializeField]
		private GameObject _inquiryResponseBadgeGameObject;	// お問い合わせに新しい返信が来ている旨を示すバッジ
		private SakashoGetSupportSiteUrlProcess.Target _lastOpenedTarget;

		private CompositeDisposable _subscriptions = new CompositeDisposable();

		private SakashoWebView _webView = new SakashoWebView();

		// お問い合わせが新しく閲覧されたか否か
		public bool IsOpenedInquiry { get; private set; }

		/// <summary>
		/// Setting Inquiry latches IsOpenedInquiry to true. Other targets leave the flag as it is,
		/// so only Show resets it.
		/// </summary>
		private SakashoGetSupportSiteUrlProcess.Target _LastOpenedTarget
		{
			set
			{
				if (value == SakashoGetSupportSiteUrlProcess.Target.Inquiry)
				{
					this.IsOpenedInquiry = true;
				}
				this._lastOpenedTarget = value;
			}
			get
			{
				return this._lastOpenedTarget;
			}
		}

		public void Initialize(ModalWindowManager modalWindowManager)
		{
			base.Initialize();
			this._webView.Initialize();
			// This shared throttle window means a second tap on the same button within 0.5 s of
			// the first is ignored.
			var duration = TimeSpan.FromSeconds(0.5f);
			this._InitializeWebViewButtonAction(this._informationButton, SakashoGetSupportSiteUrlProcess.Target.Information, duration);
			this._InitializeWebViewButtonAction(this._opinionButton, SakashoGetSupportSiteUrlProcess.Target.Opinion, duration);
			this._InitializeWebViewButtonAction(this._inquiryButton, SakashoGetSupportSiteUrlProcess.Target.Inquiry, duration);

			if (LocalizationManager.Instance.IsJapanese())
			{
				this._InitializeWebViewButtonAction(this._agreementButton, SakashoGetSupportSiteUrlProcess.Target.Agreement,
					duration);
			}
			else
			{
				var url = URL.EULA_PP_EN;
				this._agreementButton.onClick.AddListener(delegate
				{
					GameSceneSingleton<WebViewPresenter>.Instance.OpenURL(url);
				});
			}

			// アプリ内キャッシュ削除
			this._deleteCacheButton
				.OnClickAsObservable()
				.Subscribe(_ =>
				{
					modalWindowManager.Get<DeleteCacheConfirmModalWindow>().Show();
				});

			// 閉じた時の挙動
			this._webView.OnDismissEventObservable
				.Subscribe(_ =>
				{
					this._OnClosedWebView();
				})
				.AddTo(this._subscriptions);
		}

		public override void Show()
		{
			base.Show();
			this._footerAnimatorHandler.PlayFadeInAnimation();
			// The flag is reset before the badge fetch so it covers only this showing. This fetch
			// passes shouldReload false, unlike the fetch after the inquiry page closes.
			this.IsOpenedInquiry = false;
			this._UpdateInquiryResponseCount( false );
		}

		public override void Hide()
		{
			this._footerAnimatorHandler.PlayFadeOutAnimation();
			base.Hide();
		}

		// お問い合わせの返信数を更新し、UI上に反映させる
		private void _UpdateInquiryResponseCount(bool shouldReload)
		{
			new PlayerGetCommonBadgeCountService()
				.GetInquiriesBadgeCount(shouldReload)
				.Subscribe(num =>
				{
					// The badge is visible only for a count above zero, so a count of 0 hides it.
					this._inquiryResponseBadgeGameObject.SetActive(num > 0);
				})
				.AddTo(this._subscriptions);
		}

		// webviewが閉じられた時の挙動
		private void _OnClosedWebView()
		{
			// Only a close that follows the inquiry page triggers a reloading fetch; closing any
			// other page leaves the badge as it is.
			if (this._LastOpenedTarget == SakashoGetSupportSiteUrlProcess.Target.Inquiry)
			{
				this._UpdateInquiryResponseCount( true );
			}
		}

		// WEBVIEWのボタン処理
		private void _InitializeWebViewButtonAction(UIGameButton button, SakashoGetSupportSiteUrlProcess.Target target, TimeSpan observableWait)
		{
			button
				.OnClickAsObservable()
				.ThrottleFirst(observableWait)
				.SelectMany(_ =>
				{
					return this._webView.Open(target);
				})
				.Subscribe(_ =>
				{
					// The target is recorded when Open emits, not at the tap itself.
					this._LastOpenedTarget = target;
				})
				.AddTo(this._subscriptions);
		}
	}
}
