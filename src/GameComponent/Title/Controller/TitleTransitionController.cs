using System;
using System.Linq;
using Mana.Framework.AssetDownload;
using Mana.Framework.Audio;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.Login;
using Mana.Framework.Login.Process;
using Mana.Framework.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Title.Container;
using Mana.GameComponent.Title.Modal;
using Mana.GameComponent.Tutorial;
using Mana.Model.SceneParameter;
using Mana.Service.GameApplication;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Title.Controller
{
    /// <summary>
    /// Leads the player through the title after the login: the title screen, then on start the terms
    /// of service (until agreed to), the asset download when the assets are not all there (with the
    /// disk space check), the audio channels, the master data, the player's first data and missions,
    /// and into the main menu (a player who has not finished the first-play tutorial: the pre-tutorial
    /// download and its current step). The support window's cache clear is answered here too.
    /// </summary>
    public class TitleTransitionController : GameBehaviour
    {
        [SerializeField]
        private TitleContainer _titleContainer;

        [SerializeField]
        private AssetDownloadContainer _assetDownloadContainer;

        [SerializeField]
        private ModalWindowManager _modalWindowManager;

        private TitleSceneController _sceneController;
        private TitleSceneParam _sceneParam;
        private bool _isTutorial;
        private bool _isStarting;
        private readonly CompositeDisposable _subscriptions = new CompositeDisposable();

        /// <summary>
        /// The step the title has reached, for the log and the tests.
        /// </summary>
        public string CurrentStep { get; private set; }

        public event Action<string> onStepChanged = delegate { };

        public void Initialize(TitleSceneController sceneController, TitleSceneParam sceneParam)
        {
            _sceneController = sceneController;
            _sceneParam = sceneParam;
            _modalWindowManager.Initialize();
            _titleContainer.Initialize(_modalWindowManager);
            _titleContainer.onStartButtonClicked += _OnStartButtonClicked;
            _titleContainer.onSupportButtonClicked += () => _modalWindowManager.Get<TitleSupportModalWindow>().Show();
            _modalWindowManager.SetInitializer<TitleSupportModalWindow>(window => window.Initialize(_modalWindowManager));
            _modalWindowManager.SetInitializer<DeleteCacheConfirmModalWindow>(confirm => confirm.OnYesObservable().Subscribe(_ =>
            {
                confirm.Hide();
                new CacheClearService().Execute().Subscribe(__ => _modalWindowManager.Get<DeleteCacheCompleteModalWindow>().Show()).AddTo(_subscriptions);
            }).AddTo(_subscriptions));
            // The cache is gone: the game starts again from its first scene.
            _modalWindowManager.SetInitializer<DeleteCacheCompleteModalWindow>(complete => complete.onConfirmed += () => SceneSwitcher.SwitchScene(Scenes.PreProcess));
        }

        /// <summary>
        /// Shows the title screen with the player's id; the player starts from there.
        /// </summary>
        public void ShowInit(bool isTutorial)
        {
            // A player who has not finished the first-play tutorial plays it (the pre-tutorial download first).
            _isTutorial = isTutorial || !GameSingleton<TutorialManager>.Instance.IsCompletedAllTutorialStep();
            // Not Hide(): that disposes the container's subscriptions for good, and its Show comes later.
            _assetDownloadContainer.CachedGameObject.SetActive(false);
            _titleContainer.Show(_sceneController.UserProfileRepository.CreateSingleOrDefault(), _sceneController.IsPlatformActiveForTitle);
            _SetStep("title");
        }

        private void _SetStep(string step)
        {
            CurrentStep = step;
            Debug.Log("Title: " + step);
            onStepChanged(step);
        }

        private void _OnStartButtonClicked()
        {
            if (_isStarting)
            {
                return;
            }
            _isStarting = true;
            if (GameSingleton<LocalizationManager>.Instance.IsAgreedTermsOfService())
            {
                _CheckAssetDownload();
                return;
            }
            _SetStep("terms");
            TermsOfServiceConfirmModalWindow terms = _modalWindowManager.Get<TermsOfServiceConfirmModalWindow>();
            // One answer a showing: yes or no, whichever comes first.
            new[] { terms.OnYesObservable().Select(_ => true), terms.OnNoObservable().Select(_ => false) }.Merge().First().Subscribe(agreed =>
            {
                terms.Hide();
                if (agreed)
                {
                    GameSingleton<LocalizationManager>.Instance.SetAgreedTermsOfServiceTime(DateTime.UtcNow.ToString("o"));
                    _CheckAssetDownload();
                    return;
                }
                _isStarting = false;
                _SetStep("title");
            }).AddTo(_subscriptions);
            terms.Show();
        }

        private void _CheckAssetDownload()
        {
            _SetStep("asset download check");
            // A tutorial player's check, confirm and download screen count what the container downloads before the tutorial.
            string[] groups = _isTutorial
                ? AssetDownloadGroupDefinition.GetAssetGroupStrings(AssetDownloadGroupDefinition.AssetGroups.OpeningMovie).Concat(AssetDownloadGroupDefinition.GetAssetGroupStrings(AssetDownloadGroupDefinition.AssetGroups.PreTutorial)).ToArray()
                : AssetDownloadGroupDefinition.GetAssetGroupStrings(AssetDownloadGroupDefinition.AssetGroups.All);
            GameSingleton<AssetDownloadManager>.Instance.IsRequiredDownload(groups)
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .ShowDialogIfGameFatalException(ExceptionDialogType.Quit)
                .Subscribe(result =>
                {
                    if (result.IsRequiredDownload)
                    {
                        _ConfirmAssetDownload(groups);
                    }
                    else
                    {
                        _LoadMasterDataAndGoToMainMenu();
                    }
                }).AddTo(_subscriptions);
        }

        private void _ConfirmAssetDownload(string[] groups)
        {
            _SetStep("asset download confirm");
            AssetDownloadConfirmModalWindow confirm = _modalWindowManager.Get<AssetDownloadConfirmModalWindow>();
            confirm.onSufficientCapacity += () => confirm.Hide(() => _StartAssetDownload(groups));
            confirm.onInsufficientCapacity += (freeSpaceMB, requiredMB) =>
            {
                confirm.Hide(() =>
                {
                    _SetStep("out of disk");
                    _modalWindowManager.Get<AssetDownloadOutOfDiskModalWindow>().Show(freeSpaceMB, requiredMB);
                    _isStarting = false;
                });
            };
            confirm.Show(groups).Subscribe().AddTo(_subscriptions);
        }

        private void _StartAssetDownload(string[] groups)
        {
            _SetStep("asset download");
            _titleContainer.Hide();
            _assetDownloadContainer.Initialize(!_isTutorial);
            _assetDownloadContainer.onDownloadCompleted += _LoadMasterDataAndGoToMainMenu;
            _assetDownloadContainer.Show(groups);
        }

        private void _LoadMasterDataAndGoToMainMenu()
        {
            _SetStep("master data");
            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => Observable.FromCoroutine(GameSingleton<AudioSystem>.Instance.PrepareChannels)
                    .SelectMany(__ => GameSingleton<LoginManager>.Instance.ExecuteStartup(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter))
                    .SelectMany(__ => new InitializePlayerDataProcess().Execute()))
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .ShowDialogIfGameFatalException(ExceptionDialogType.Quit)
                .Subscribe(_ =>
                {
                    if (_isTutorial)
                    {
                        _SetStep("tutorial");
                        GameSingleton<TutorialManager>.Instance.SwitchTutorialStep(GameSingleton<TutorialManager>.Instance.CurrentTutorialStep);
                        return;
                    }
                    _SetStep("main menu");
                    SceneSwitcher.SwitchScene(Scenes.MainMenu);
                }).AddTo(_subscriptions);
        }

        private void OnDestroy()
        {
            _subscriptions.Dispose();
        }
    }
}
