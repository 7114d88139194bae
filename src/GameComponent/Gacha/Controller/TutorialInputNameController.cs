/*
 * Drives the name-entry steps of the gacha tutorial: BuildInputWindow collects a name into
 * _playerName, and BuildConfirmWindow writes that name into the user profile and commits it.
 * Initialize must run first, since it creates the NG-word service and readies the input container.
 */
using System;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Gacha.UI;
using Mana.Service.TextData;
using Mana.Scene;
using UnityEngine;
using UniRx;
using Mana.Model.PlayerData;
using MIDEFEN.Repository;
using TeldaRel;
using TeldaRel.Transaction;

namespace Mana.GameComponent.Gacha.Controller
{
	/// <summary>
	/// ガシャチュートリアルの名前入力周りを制御するコンポーネント
	/// </summary>
	public class TutorialInputNameController : GameBehaviour
	{
		/// <summary>
		/// Starts with an empty handler so raising it needs no null check.
		/// </summary>
		public event Action Registed = () => {};

		[SerializeField]
		private TutorialInputNameContainer _playerNameInputContainer;

		[SerializeField]
		private GachaMovieSkip _gachaMovieSkip;

		private NgWordService _ngWordService;
		private GachaSceneController _gachaSceneController;

		/// <summary>
		/// 登録したプレイヤー名
		/// </summary>
		private string _playerName;
		public string PlayerName { get { return _playerName; } }

		public void Initialize(GachaSceneController gachaSceneController)
		{
			_playerNameInputContainer.Initialize();
			_gachaSceneController = gachaSceneController;
			_ngWordService = new NgWordService();
		}

		public void SetActive(bool active)
		{
			_playerNameInputContainer.SetActive(active);
		}

		/// <summary>
		/// Turns on the skip control's parent object and routes its click to onTouched, replacing
		/// any earlier handler.
		/// </summary>
		public void ScreenTouchEvent(Action onTouched)
		{
			_gachaMovieSkip.transform.parent.gameObject.SetActive(true);
			_gachaMovieSkip.onClick = onTouched;
		}

		public void BuildTutorialNavigation(string comment, string position)
		{
			_playerNameInputContainer.ShowTutorialNavigation(comment, position);
		}

		public void HideTutorialNavigation()
		{
			_playerNameInputContainer.HideTutorialNavigation();
		}

		/// <summary>
		/// The window only opens after the NG-word list finishes loading; it is prefilled with the
		/// last chosen name, which is null on first use.
		/// </summary>
		public void BuildInputWindow(Action onDecided)
		{
			_ngWordService.LoadNgWord(() =>
			{
				_playerNameInputContainer.ShowInputWindow(_playerName, _ngWordService, playerName =>
				{
					_playerNameInputContainer.HideInputWindow();
					_playerName = playerName;
					onDecided();
				});
			});
		}

		public void BuildConfirmWindow(Action<bool> onDecided)
		{
			// On confirm, _playerName is set on the profile and committed. onDecided(true) runs
			// only after the commit succeeds, and game errors show a retry dialog. Cancel hides
			// the window and reports false without saving.
			_playerNameInputContainer.ShowConfirmWindow(_playerName, playerName =>
			{
				var tx = new StorableDaoTransaction();
				var userProfileModel = _gachaSceneController.UserProfile.UserProfileModel;
				userProfileModel.SetUserName(_playerName);
				_gachaSceneController.GachaServiceManager.UserProfileRepository.Store(userProfileModel, tx);

				_playerNameInputContainer.HideConfirmWindow();

				Observable.ReturnUnit()
					.UsingConnectingOverlayWith(_ => tx.Commit())
					.RethrowIfSakashoException()
					.ShowDialogIfGameException(ExceptionDialogType.Retry)
					.Subscribe(_ =>
					{
						onDecided(true);
					}).AddTo(this);
			}, () =>
			{
				_playerNameInputContainer.HideConfirmWindow();
				onDecided(false);
			});
		}
	}
}
