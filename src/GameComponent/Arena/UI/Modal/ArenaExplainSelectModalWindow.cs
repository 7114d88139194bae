/*
 * Arena explanation menu that routes each button to its action. How-to-play opens a localized help
 * URL through the scene's WebViewPresenter. Reward-list clicks are forwarded to subscribers of
 * onRewardListButtonClicked.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.Service;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Arena.UI.Modal
{
	/// <inheritdoc />
	/// <summary>
	/// アリーナのタイトル画面で「レコード・アリーナ」ボタンを押したときに登場するモーダル
	/// </summary>
	public class ArenaExplainSelectModalWindow : ModalWindow
	{
		/// <summary>
		/// Starts as an empty delegate, so the event can be raised without a null check even when
		/// nobody subscribed.
		/// </summary>
		public event Action onRewardListButtonClicked = () => {};

		private readonly SakashoWebView _webView = new SakashoWebView();

		public override void Initialize()
		{
			base.Initialize();
			_webView.Initialize();
		}

		public void OnHowToPlayButtonClicked()
		{
			// The URL comes from the localization table, so each language can point to its own
			// page.
			var url = GameSingleton<LocalizationManager>.Instance.GetText("ARENA_SCENE_HELP_PAGE_URL");
			GameSceneSingleton<WebViewPresenter>.Instance.OpenURL(url);
		}

		public void OnRewardListButtonClicked()
		{
			onRewardListButtonClicked();
		}
	}
}
