/*
 * Sets up the main menu scene by creating the service manager and initializing its serialized
 * sub-controllers in a fixed order. It then plays the transition in-animation, runs the transition
 * check and shows the first-landing tutorial once. Other code reaches the sub-controllers through
 * the read-only properties on the scene singleton. The tutorial helpers skip a tutorial that is
 * already finished; otherwise they run a callback and mark the tutorial complete.
 */
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel;
using TeldaRel.Reactive;
using System;
using Mana;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.MainMenu.UI;
using Mana.Model.MainMenu;
using Mana.Service;
using Mana.Framework.Exception;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mana.Framework;
using UniRx;
using Mana.GameComponent.Mission.Controller;
using Mana.Service.MainMenu.Manager;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.Model.Tutorial;
using Mana.Model.Mission;
using Mana.GameComponent.Tutorial;

namespace Mana.GameComponent.MainMenu.Controller
{
    /// <summary>
    /// One instance per scene, reached through SceneSingleton; Initialize must run before
    /// ServiceManager is read.
    /// </summary>
    public class MainMenuSceneController : SceneSingleton<MainMenuSceneController>
    {
        #region Inspector

        /// <summary>
        /// Serialized references must be set on the scene object, because Initialize calls methods
        /// on most of them without null checks.
        /// </summary>
        [SerializeField]
        private MainMenuTransitionController _transitionController;
        [SerializeField]
        private PresentBoxController _presentBoxController;
        [SerializeField]
        private MissionController _missionController;
        [SerializeField]
        private MissionAchievementController _missionAchievementController;
        [SerializeField]
        private PowerGemPurchaseController _purchaseController;
        [SerializeField]
        private DeviceMigrateController _deviceMigrateController;
        [SerializeField]
        private ReviewInductionController _reviewController;
        [SerializeField]
        private ModalWindowManager _modalWindowManager;
        [SerializeField]
        private CommonTutorialController _tutorialController;
        [SerializeField]
        private PushNotificationController _pushNotificationController;

        #endregion

        #region プロパティ

        /// <summary>
        /// プレゼント
        /// </summary>
        public PresentBoxController PresentBoxController
        {
            get
            {
                // Returns the serialized reference; it is set in the scene, not in code.
                return _presentBoxController;
            }
        }

        /// <summary>
        /// ミッション達成報酬
        /// </summary>
        public MissionAchievementController MissionAchievementController
        {
            get
            {
                return _missionAchievementController;
            }
        }

        /// <summary>
        /// パワージェム購入
        /// </summary>
        public PowerGemPurchaseController PurchaseController
        {
            get
            {
                return _purchaseController;
            }
        }

        /// <summary>
        /// 引き継ぎ
        /// </summary>
        public DeviceMigrateController DeviceMigrateController
        {
            get
            {
                return _deviceMigrateController;
            }
        }

        /// <summary>
        /// レビュー誘導
        /// </summary>
        public ReviewInductionController ReviewController
        {
            get
            {
                return _reviewController;
            }
        }

        /// <summary>
        /// メインメニューで使用するServiceFascade
        /// </summary>
        public MainMenuServiceManager ServiceManager
        {
            // Stays null until Initialize assigns it.
            get; private set;
        }

        /// <summary>
        /// Modalウインドウを管理しているコントローラを取得する
        /// </summary>
        public ModalWindowManager ModalWindowManager
        {
            get
            {
                return _modalWindowManager;
            }
        }

        /// <summary>
        /// チュートリアル管理
        /// </summary>
        public CommonTutorialController TutorialController
        {
            get { return _tutorialController; }
        }

        /// <summary>
        /// プッシュ通知管理
        /// </summary>
        public PushNotificationController PushNotificationController
        {
            get { return _pushNotificationController; }
        }

        #endregion

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize()
        {
            // ServiceFascadeの初期化
            ServiceManager = new MainMenuServiceManager();
            // Must come before the tutorial setup, which reads TutorialBattleAnimationRepository
            // from this manager.
            ServiceManager.Initialize();

            // サイドメニュー管轄のウインドウのインスタンス作成
            _modalWindowManager.Initialize();

            // PowerGemPurchaseControllerの初期化
            _purchaseController.Initialize();

            // MainMenuTransitionControllerの初期化
            _transitionController.Initialize(this);

            // PresentBoxControllerの初期化
            _presentBoxController.Initialize(this, _modalWindowManager);

            // 端末の保存
            _deviceMigrateController.Initialize(true);

            // レビュー誘導
            _reviewController.Initialize();

            // チュートリアル関連初期化
            var tutorialAnimationId = (uint)7;
            // The list built for the fixed animation id is handed to the tutorial controller.
            var tutorialBattleAnimationList = ServiceManager.TutorialBattleAnimationRepository.CreateByAnimationId(tutorialAnimationId);
            _tutorialController.Initialize(tutorialBattleAnimationList);

            // 初めてメインメニュー画面に遷移した時 か チュートリアル1問目まで終わった時
            Observable
                .ReturnUnit()
                .SelectMany(_ => _transitionController.ShowInAnimation())
                .SelectMany(_ => _transitionController.CheckProcess())
                .Do(_ => _CheckAndShowTutorial(TutorialManager.TutorialKey.MainMenu,
                                               TutorialEventTrigger.MainMenuFirstLanding))
                .Subscribe()
                .AddTo(this);

            // Runs right away, without waiting for the animation chain above to finish.
            GameSingleton<TransactionManagerProxy>.Instance.ShowDialogIfRequiredUpdateData();
        }

        /// <summary>
        /// トリガーイベントと一緒に実行すると、チュートリアルが開始する
        /// </summary>
        /// <param name="tutorialKey">チュートリアルのKey</param>
        /// <param name="trigger">システム的な出来事名称</param>
        private void _CheckAndShowTutorial(
            TutorialManager.TutorialKey tutorialKey,
            TutorialEventTrigger trigger)
        {
            // Adapts the trigger overload to the callback overload, passing 0 and null to
            // ShowTutorial.
            _CheckAndShowTutorial(tutorialKey, () => {
                    TutorialController.ShowTutorial(trigger, 0, null);
            });
        }

        /// <summary>
        /// チュートリアルが見せられているか確認し、見せられていないチュートリアルだったら
        /// チュートリアルを表示して、完了処理＋完了フラグを立てる
        /// 一回きりのチュートリアルだけ呼ぶべき
        /// </summary>
        private void _CheckAndShowTutorial(TutorialManager.TutorialKey tutorialKey,
                                                 Action onProgress)
        {
            // A finished tutorial is neither shown nor marked again.
            if( GameSingleton<TutorialManager>.Instance.IsFinished( tutorialKey, string.Empty ) ) return;

            // Runs synchronously; it is not waited on past its return.
            onProgress();

            // Completion is saved as soon as onProgress returns, so later calls with this key
            // return at the check above.
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(tutorialKey, string.Empty, true);
        }
    }
}
