/*
 * Acts as the casual scene's root and builds everything it needs in Initialize. It creates the
 * casual and colosseum service managers, wires up the modal manager and the deck, transition,
 * matching and tutorial controllers, then shows the initial view requested by the scene parameter.
 * CreateMatchingParam assembles the string-keyed map a matching flow reads: a random CPU opponent,
 * a localized battle title, the background candidates, the player's profile and rank, and the
 * current rank-match order. The background list is filled in Initialize, so CreateMatchingParam
 * depends on Initialize having run.
 */
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.Model.SceneParameter;
using Mana.Service.Casual.Manager;
using Mana.Service.Colosseum;
using Mana.Service.Colosseum.Manager;
using Mana.Service.PvP;
using UnityEngine;

namespace Mana.GameComponent.Casual.Controller
{
    public class CasualSceneController : GameComponent.Common.SceneSingleton<CasualSceneController>
    {
        [SerializeField]
        private CasualTransitionController _transitionController;
        [SerializeField]
        private CasualDeckController _deckController;
        [SerializeField]
        private CommonMatchingController _freeMatchingController;
        [SerializeField]
        private PrivateMatchingController _privateMatchingController;
        [SerializeField]
        private ModalWindowManager _modalWindowManager;
        [SerializeField]
        private CommonTutorialController _tutorialController;

        /// <summary>
        /// Filled once in Initialize and passed as-is into each matching parameter map.
        /// </summary>
        private List<BattleBackgroundModel> _randomBackgroundModelList; // ランダムに使われる背景リスト

        public CasualTransitionController TransitionController
        {
            get
            {
                return _transitionController;
            }
        }

        public CasualDeckController DeckController
        {
            get
            {
                return _deckController;
            }
        }

        public CommonMatchingController FreeMatchingController
        {
            get
            {
                return _freeMatchingController;
            }
        }

        public PrivateMatchingController PrivateMatchingController
        {
            get
            {
                return _privateMatchingController;
            }
        }

        public CommonTutorialController TutorialController
        {
            get
            {
                return _tutorialController;
            }
        }

        public CasualServiceManager ServiceManager { get; private set; }

        public ColosseumServiceManager ColosseumServiceManager { get; private set; }

        public void Initialize()
        {
            ServiceManager = new CasualServiceManager();
            ServiceManager.Initialize();

            ColosseumServiceManager = new ColosseumServiceManager();
            ColosseumServiceManager.Initialize();

            // The modal manager is initialized before the controllers that receive it.
            _modalWindowManager.Initialize();
            _deckController.Initialize(this);
            _transitionController.Initialize(this, _modalWindowManager);

            var multiplayServerService = new MultiplayServerService();
            // One app id, looked up from the login game id, is shared by the free and private
            // matching controllers.
            var multiplayServerAppId = multiplayServerService.GetMultiplayServerAppId(SakashoLoginSetting.SakashoGameId);

            _freeMatchingController.Initialize(_modalWindowManager, multiplayServerAppId);
            _privateMatchingController.Initialize(this, _modalWindowManager, multiplayServerAppId);

            // Only SceneInitType from this parameter is used, and only at the end of Initialize.
            var param = SceneSwitcher.GetAndDestroyParam<CasualSceneParam>();

            // ランダムに利用可能な背景リストを作る
            _randomBackgroundModelList = ServiceManager.BattleBackgroundRepository.CreateAvailableBackgroundList();

            var tutorialAnimationModelList =
                ServiceManager.TutorialAnimationRepository.CreateByAnimationId(4);

            _tutorialController.Initialize(tutorialAnimationModelList);

            // Shown last, once every controller and list above is ready.
            _transitionController.ShowInit(param.SceneInitType);
        }

        /// <summary>
        /// Keys are the MatchingParamKey names via ToString(), so readers must look them up by
        /// those same strings.
        /// </summary>
        public Dictionary<string, object> CreateMatchingParam(BattleType battleType)
        {
            var matchingParam = new Dictionary<string, object>();

            // A CPU user is picked fresh on each call.
            PvpCpuUser cpu = ServiceManager.PvpCpuService.SearchRandomCpuUser();
            matchingParam.Add(MatchingParamKey.PvpCpuUser.ToString(), cpu);

            string battleName = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_FREE_BATTLE_TITLE");
            matchingParam.Add(MatchingParamKey.BattleName.ToString(), battleName);
            // The sub-title is an empty string and the initial placements are an empty list, but
            // both keys are still added.
            matchingParam.Add(MatchingParamKey.SubBattleName.ToString(), string.Empty);
            matchingParam.Add(MatchingParamKey.BackgroundCandidateList.ToString(), _randomBackgroundModelList);
            matchingParam.Add(MatchingParamKey.InitPlacementModelList.ToString(), new List<InitPlacementModel>());

            UserProfile userProfile = ServiceManager.UserProfileService.CreateCurrentUserProfile();
            // The rank is computed against the transition controller's CurrentDateTime, while the
            // rank-match lookup below uses TimeManager's current JST time.
            RankModel rankModel = ServiceManager.UserProfileService.CreateCurrentUserRank(_transitionController.CurrentDateTime);
            matchingParam.Add(MatchingParamKey.UserProfile.ToString(), userProfile);
            matchingParam.Add(MatchingParamKey.UserRank.ToString(), rankModel);

            RankMatchService rankService = ColosseumServiceManager.RankMatchService;
            UserRankMatchModel currentUserRankMatch = rankService.CurrentUserRankMatch(GameSingleton<TimeManager>.Instance.GetCurrentJSTTime());
            // When there is no current rank match, the order falls back to 0.
            uint rankingOrder = currentUserRankMatch != null ? currentUserRankMatch.FinalRankOrder : 0;

            matchingParam.Add(MatchingParamKey.RankingOrder.ToString(), rankingOrder);

            return matchingParam;
        }
    }
}
