/*
 * Terms-of-service consent window that logs first-play analytics when it opens and when Yes is
 * pressed, and wires a button that shows the terms. Players whose language preference is Japanese
 * see the terms in an in-app web view; the others get the English EULA URL opened through
 * Application.OpenURL.
 */
using UniRx;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Framework.Lozalization;
using Mana.Model.AnalysisLog;
using static Mana.Model.Config;
using Mana.Service;
using Mana.GameComponent.Common;

namespace Mana.GameComponent.Title.Modal
{
	public class TermsOfServiceConfirmModalWindow : YesOrNoModalWindow
	{
		// アナリティクスログ
		private static int TUTORIAL_STEP;
		private static int TUTORIAL_STEP_DETAIL_FOR_OPEN    = 1;
		private static int TUTORIAL_STEP_DETAIL_FOR_OK_CLICKED = 2;

		private SakashoWebView _webView = new SakashoWebView();
		// 利用規約確認のボタン
		[UnityEngine.SerializeField]
		private UIGameButton _showTermsOfServiceButton;

		public override void Initialize()
		{
			base.Initialize();
			var openTermsOfServiceButtonObservable = _showTermsOfServiceButton.OnClickAsObservable();
			// 言語切り替え
			var languagePreference = new LanguagePreference();
			if (languagePreference.Language == UnityEngine.SystemLanguage.Japanese)
			{
				_webView.Initialize();
				var openDuration = System.TimeSpan.FromSeconds(0.5f);
				// ThrottleFirst passes the first tap and drops any others within 0.5 s, so taps at
				// 0 s and 0.3 s open one page. SelectMany opens the page once for each tap it
				// passes.
				openTermsOfServiceButtonObservable
					.ThrottleFirst(openDuration)
					.SelectMany(_ =>
					{
						var target = SakashoGetSupportSiteUrlProcess.Target.Agreement;
						var dev = string.Empty;
						return _webView
							.Open(target, dev);
					})
					.Subscribe()
					.AddTo(this);
			}
			else
			{
				var url = URL.EULA_PP_EN;
				openTermsOfServiceButtonObservable
					.Subscribe(_ =>
					{
						UnityEngine.Application.OpenURL(url);
					});
			}
		}

		public override void Show()
		{
			//アナリティクス
			AnalysisLogManager.Enqueue(AnalysisLog_FIRST_PLAY.Create(TUTORIAL_STEP, TUTORIAL_STEP_DETAIL_FOR_OPEN));
			// SendQueued runs right after each Enqueue and before the base call, so the entry is
			// sent as the window opens.
			AnalysisLogManager.SendQueued();

			base.Show();
		}

		public override void OnYesClicked()
		{
			//アナリティクス
			AnalysisLogManager.Enqueue(AnalysisLog_FIRST_PLAY.Create(TUTORIAL_STEP, TUTORIAL_STEP_DETAIL_FOR_OK_CLICKED));
			AnalysisLogManager.SendQueued();

			base.OnYesClicked();
		}

	}
}
