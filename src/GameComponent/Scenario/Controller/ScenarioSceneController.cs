/*
 * Root of the scenario scene, reached as a scene singleton. Initialize runs from the init state:
 * it stores the state machine, creates and initializes the service manager, then initializes the
 * transition and result controllers, which keep a reference to this root. The scene parameter is
 * taken last and removed from the switcher's temporary storage.
 */
namespace Mana.GameComponent.Scenario.Controller
{
    using Common;
    using Mana.Model.SceneParameter;
    using Mana.Service.Scenario;
    using UnityEngine;

    /// <summary>
    /// シナリオシーンのルートコントローラー
    /// </summary>
    public class ScenarioSceneController : SceneSingleton<ScenarioSceneController>
    {
        [SerializeField]
        private ScenarioTransitionController _transitionController;

        [SerializeField]
        private ScenarioResultController _resultController;

        /// <summary> トランジションコントローラー </summary>
        public ScenarioTransitionController TransitionController { get { return _transitionController; } }

        /// <summary> 結果コントローラー </summary>
        public ScenarioResultController ResultController { get { return _resultController; } }

        /// <summary> シナリオシーン状態管理のゲームサービスレイヤ </summary>
        public ScenarioServiceManager ServiceManager { get; private set; }

        /// <summary> 引き継ぎパラメーター </summary>
        public ScenarioSceneParam ScenarioSceneParam { get; private set; }

        /// <summary>状態管理</summary>
        public Common.ManaStateMachine ManaStateMachine { get; private set; }

        /// <summary>
        /// 初期化処理(Scene起動して１回のみ行われる)
        /// </summary>
        /// <param name="stateMachine">状態管理</param>
        public void Initialize(Common.ManaStateMachine stateMachine)
        {
            ManaStateMachine = stateMachine;
            ServiceManager = new ScenarioServiceManager();
            // ServiceManager has to be initialized before the child controllers, because the
            // result controller copies repositories from it in its own Initialize.
            ServiceManager.Initialize();

            // Neither child reads ScenarioSceneParam during Initialize; they read it later, so it
            // is fine that it is set at the end of this method.
            _transitionController.Initialize(this);
            _resultController.Initialize(this);

            // 引き継ぎは初期化に使った後にテンポラリ領域をクリア
            ScenarioSceneParam = SceneSwitcher.GetAndDestroyParam<ScenarioSceneParam>();
        }
    }
}
