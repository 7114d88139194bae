/*
 * Sets up the story scene's service manager, hands it to the child controllers, reads the scene
 * parameter and asks the transition controller to show the first screen. The child controllers
 * reach ServiceManager through this root, so it must exist before they are set up.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.Model.SceneParameter;
using Mana.Service.Story.Manager;
using UnityEngine;

namespace Mana.GameComponent.Story.Controller
{
    /// <summary>
    /// ストーリー画面全体をコントロールするControllerクラス。Initialize (from the "init" state)
    /// builds the services, then the child controllers, then shows the screen the scene
    /// parameter asks for (normal world select when there is none).
    /// </summary>
    public class StorySceneController : SceneSingleton<StorySceneController>
    {
        [SerializeField]
        private StoryTransitionController _transitionController;

        [SerializeField]
        private StoryProgressController _progressController;

        [SerializeField]
        private StoryDeckController _deckController;

        [SerializeField]
        private CommonTutorialController _tutorialController;

        [SerializeField]
        private InductionModalController _inductionModalController;

        public StoryTransitionController TransitionController { get { return _transitionController; } }

        public StoryProgressController ProgressController { get { return _progressController; } }

        public StoryDeckController DeckController { get { return _deckController; } }

        public CommonTutorialController TutorialController { get { return _tutorialController; } }

        public InductionModalController InductionModalController { get { return _inductionModalController; } }

        public StoryServiceManager ServiceManager { get; private set; }

        public StorySceneParam SceneParam { get; private set; }

        public void Initialize()
        {
            // Created and initialized before any child controller, because the progress and deck
            // controllers and the tutorial animation lookup read from it.
            ServiceManager = new StoryServiceManager();
            ServiceManager.Initialize();

            _progressController.Initialize(this);
            _deckController.Initialize(this);
            _tutorialController.Initialize(ServiceManager.TutorialAnimationRepository.CreateByAnimationId(_TUTORIAL_ANIMATION_ID));
            _inductionModalController.Initialize();
            _transitionController.Initialize(this);

            // The parameter is taken and destroyed in one call, so it can be read only once; a
            // scene opened without one gets a default parameter.
            SceneParam = SceneSwitcher.GetAndDestroyParam<StorySceneParam>() ?? new StorySceneParam();

            // PreSetup runs before ShowInit, which receives the init type, stage, episode id and
            // released world ids from the parameter.
            _transitionController.PreSetup();
            _transitionController.ShowInit(SceneParam.SceneInitType, SceneParam.StoryStage, SceneParam.InitEpisodeId, SceneParam.ReleaseWorldIdList);
        }

        private const uint _TUTORIAL_ANIMATION_ID = 2u;
    }
}
