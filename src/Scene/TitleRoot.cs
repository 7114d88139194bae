/*
 * Title scene root. It first calls Application.Quit when the platform can check genuineness and
 * reports a non-genuine build. It then runs login behind a connecting overlay, turns game errors
 * into retry dialogs and fatal ones into quit dialogs, and starts the title BGM. After that it
 * sets up the scene and moves the state machine to its init state. The subscription is kept in a
 * CompositeDisposable that OnDestroy disposes.
 */
using UnityEngine;
using UniRx;

using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.Login;
using Mana.Framework.AssetDownload;
using Mana.Framework.UI;

namespace Mana.Scene
{
	public class TitleRoot : SceneRoot
	{
		private CompositeDisposable _subscriptions = new CompositeDisposable();

		protected override void _Initialize()
		{
			if (Application.genuineCheckAvailable && !Application.genuine)
			{
				Application.Quit();
			}

			Observable.ReturnUnit()
				.UsingConnectingOverlayWith(_ =>
					LoginManager.Instance.ExecuteLogin(GlobalNotifierManager.Instance.LoadingProgressReporter)
				 )
				.ShowDialogIfGameException(ExceptionDialogType.Retry)
				.ShowDialogIfGameFatalException(ExceptionDialogType.Quit)
				.Do(_ =>
					{
						GameAudioManager.Instance.PlayBGM(GameAudioManager.BankType.BGM_Bundle, "bgm_maintitle");
					})
				.Subscribe(_ =>
				{
					// Base initialization, the language setting and the state machine start all
					// wait until login emits a value.
					base._Initialize();
					AssetDownloadManager.Instance.SetLanguage(GameSingleton<LocalizationManager>.Instance.Language);

					var stateMachine = GetComponentInChildren<ManaStateMachine>();
					stateMachine.Initialize();
					stateMachine.Goto("init");
				}).AddTo(_subscriptions);
		}

        void OnDestroy()
        {
            _subscriptions.Dispose();
        }
	}
}
