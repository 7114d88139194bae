/*
 * Entry point of the deck scene. It holds the deck, edit, transition and tutorial controllers and
 * the DeckServiceManager they reach through it. Initialize builds and initializes the service
 * manager before any controller, because DeckController later reads ServiceManager through this
 * root, and the tutorial models come from its repository. It then stores the scene transition
 * parameter, starts the opening transition and, last, checks whether data needs updating.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.Model.SceneParameter;
using Mana.Service.Deck.Manager;
using Mana.Framework.GameComponent;

namespace Mana.GameComponent.Deck.Controller
{
    /// <summary>
    /// デッキ関連のGameObject全体をコントロールするControllerクラス
    /// </summary>
    public class DeckSceneController : SceneSingleton<DeckSceneController>
    {
        //各画面のコントローラー
        [UnityEngine.SerializeField]
        private DeckTransitionController _transitionController;

        [UnityEngine.SerializeField]
        private DeckController _deckController;

        [UnityEngine.SerializeField]
        private DeckEditController _deckEditController;

        [UnityEngine.SerializeField]
        private CommonTutorialController _tutorialController;

        public DeckTransitionController TransitionController
        {
            get { return _transitionController; }
        }

        public DeckController DeckController
        {
            get { return _deckController; }
        }

        public DeckEditController DeckEditController
        {
            get { return _deckEditController; }
        }

        public CommonTutorialController TutorialController
        {
            get { return _tutorialController; }
        }

        /// <summary>
        /// Null until Initialize runs; sub-controllers reach services through this property.
        /// </summary>
        public DeckServiceManager ServiceManager { get; private set; }

        /// <summary>
        /// デッキ画面で使用する遷移パラメータ
        /// </summary>
        public DeckSceneParam SceneParam { get; private set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            //サーバ通信系の初期化
            ServiceManager = new DeckServiceManager();
            // Must finish before the tutorial repository lookup below.
            ServiceManager.Initialize();

            //ゲームオブジェクト系の初期化
            _deckController.Initialize(this);
            _deckEditController.Initialize(this);
            _transitionController.Initialize(this);

            uint tutorialAnimationId = 5u;
            var tutorialBattleModels = ServiceManager.TutorialAnimationRepository.CreateByAnimationId(tutorialAnimationId);
            // The models are built from a fixed animation id through the service manager's
            // repository.
            _tutorialController.Initialize(tutorialBattleModels);

            //シーン遷移のパラメータを取得（取得後破棄）
            DeckSceneParam deckSceneParam = SceneSwitcher.GetAndDestroyParam<DeckSceneParam>();
            // Kept here because the switcher discards its copy when it is read; later code reads
            // SceneParam.
            SceneParam = deckSceneParam;

            //開始時の遷移アニメーション
            _transitionController.ShowInit();

            //データの更新チェック
            TransactionManagerProxy managerProxy = TransactionManagerProxy.Instance;
            // Runs after the opening transition has been started, as the final step of
            // initialization.
            managerProxy.ShowDialogIfRequiredUpdateData();
        }
    }
}
