using System.Collections.Generic;
using System.Linq;
using Mana.Framework.AssetDownload;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.Library;
using Mana.Model;
using Mana.Model.AnalysisLog;
using Mana.Model.Battle;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.SceneParameter;
using Mana.Model.Tutorial;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service;
using Mana.Service.Deck;
using Mana.Service.Tutorial;
using MIDEFEN.Repository;
using UniRx;

namespace Mana.GameComponent.Tutorial
{
    /// <summary>
    /// Keeps the tutorial's progress: the step of the first-play tutorial the player is at in the player's data on
    /// the server, and on the device which of the function tutorials (shown once per screen, or per event) are finished.
    /// </summary>
    public class TutorialManager : GameSingleton<TutorialManager>
    {
        public enum TutorialKey
        {
            MainMenu,
            Story,
            Colosseum,
            ColosseumEvent,
            Casual,
            HeadsUp,
            GachaDust,
            GachaGem,
            DojoInduction,
            DojoWikiInduction,
            ArenaLandingOpened,
            ArenaLandingClosed,
            ArenaGuardianPick,
            ArenaCardPick
        }

        /// <summary>The first-play step that means the whole first-play tutorial is done.</summary>
        public const int COMPLETED_TUTORIAL_STEP = 99;

        private const string _FINISHED_KEY_PREFIX = "TUTORIAL_FINISHED_";
        private const string _LATEST_KEY = "TUTORIAL_LATEST";

        private int _stepDetail;

        public int CurrentTutorialStep
        {
            get { return new UserTutorialProgressRepository().CreateByProgressKey(TutorialProgressService.TUTORIAL_STEP_KEY).ProgressValue; }
        }

        private static string _FinishedKey(string key, string suffix)
        {
            return _FINISHED_KEY_PREFIX + key + (string.IsNullOrEmpty(suffix) ? string.Empty : "_" + suffix);
        }

        public bool IsFinished(TutorialKey key, string suffix = "")
        {
            return PreferenceAccessor.PreferenceAccessor.Instance.GetBool(_FinishedKey(key.ToString(), suffix), false);
        }

        /// <summary>
        /// Marks the function tutorial finished; the latest one finished is remembered unless told not to.
        /// </summary>
        public void CompleteTutorial(TutorialKey key, string suffix = "", bool isLatest = true)
        {
            PreferenceAccessor.PreferenceAccessor.Instance.SetBool(_FinishedKey(key.ToString(), suffix), true);
            if (isLatest)
            {
                PreferenceAccessor.PreferenceAccessor.Instance.SetString(_LATEST_KEY, key.ToString());
            }
            PreferenceAccessor.PreferenceAccessor.Instance.Save();
        }

        /// <summary>
        /// Marks the function tutorial of that name finished; emits once it is stored.
        /// </summary>
        public IObservable<Unit> StoreFunctionTutorial(string key)
        {
            return Observable.Defer(() =>
            {
                PreferenceAccessor.PreferenceAccessor.Instance.SetBool(_FinishedKey(key, string.Empty), true);
                PreferenceAccessor.PreferenceAccessor.Instance.Save();
                return Observable.ReturnUnit();
            });
        }

        /// <summary>
        /// Moves the first-play tutorial to the step (the step details count again from 1) and takes the player to the
        /// transition row of that order, its scene parameter carrying the next row's order (or the completed step after
        /// the last). The step is stored in the player's data on the server, as the tutorial battle's result stores it.
        /// A step with no row ends the tutorial (stored as finished): the title's full download where the assets are not
        /// all there, else the main menu.
        /// </summary>
        public void SwitchTutorialStep(int tutorialStep)
        {
            _stepDetail = 0;
            List<TutorialTransitionModel> rows = new TutorialTransitionRepository().CreateAll().OrderBy(row => row.Order).ToList();
            TutorialTransitionModel transition = rows.FirstOrDefault(row => row.Order == tutorialStep);
            var tx = new StorableDaoTransaction();
            new TutorialProgressService().StoreTutorialStep(tx, transition == null ? COMPLETED_TUTORIAL_STEP : tutorialStep);
            tx.Commit().RethrowIfSakashoException().ShowDialogIfGameException(ExceptionDialogType.Retry).Subscribe();
            if (transition == null)
            {
                GameSingleton<AssetDownloadManager>.Instance.IsRequiredDownload(AssetDownloadGroupDefinition.GetAssetGroupStrings(AssetDownloadGroupDefinition.AssetGroups.All))
                    .Subscribe(result => SceneSwitcher.SwitchScene(result.IsRequiredDownload ? Scenes.Title : Scenes.MainMenu));
                return;
            }
            TutorialTransitionModel next = rows.FirstOrDefault(row => row.Order > tutorialStep);
            Scenes scene = transition.SceneType == TutorialSceneType.Battle ? Scenes.Battle : transition.SceneType == TutorialSceneType.Scenario ? Scenes.Scenario : Scenes.Gacha;
            SceneParam param = scene == Scenes.Battle ? _CreateBattleSceneParam(transition)
                : scene == Scenes.Scenario ? (SceneParam)new ScenarioSceneParam(transition.ParamId1, null) : new GachaSceneParam(transition.ParamId1);
            param.SetTutorialStep(next != null ? next.Order : COMPLETED_TUTORIAL_STEP);
            SceneSwitcher.SwitchScene(scene, param);
        }

        /// <summary>
        /// The CPU battle the row names, built as the story's battle builds it: the row's player cards and guardian, the
        /// CPU (user id 0) its enemy deck, both with banned cards replaced; the row's texts as the battle's title.
        /// </summary>
        private static BattleSceneParam _CreateBattleSceneParam(TutorialTransitionModel transition)
        {
            CpuBattleModel cpuBattle = new CpuBattleRepository().CreateById(transition.ParamId1);
            var profile = new UserProfileService().CreateCurrentUserProfile();
            uint selfUserId = profile.UserProfileModel.SakashoUserId;
            var selfDeck = new UserDeck(0, string.Empty, 0, 0, cpuBattle.PlayerCardIds.ToList(), string.Empty);
            var enemyDeck = new UserDeck(0, string.Empty, 0, 0, cpuBattle.EnemyCardIds.ToList(), string.Empty);
            selfDeck.CheckBanCardAndReplace();
            enemyDeck.CheckBanCardAndReplace();
            List<uint> selfCards = selfDeck.CardIdList.ToList();
            List<uint> enemyCards = enemyDeck.CardIdList.ToList();
            if (cpuBattle.IsPlayerDeckShuffle) { ListUtil.Shuffle(selfCards, null); }
            if (cpuBattle.IsEnemyDeckShuffle) { ListUtil.Shuffle(enemyCards, null); }
            var guardianService = new GuardianService();
            var param = new BattleSceneParam(BattleType.StoryBattle, selfUserId, 0, selfCards.ToArray(), enemyCards.ToArray(),
                guardianService.CreateById(cpuBattle.PlayerGuardianId), guardianService.CreateById(cpuBattle.EnemyGuardianId), cpuBattle.PlayerHp, cpuBattle.EnemyHp,
                profile.UserProfileModel.UserName, string.Empty, profile.CurrentTitleModel.Name, string.Empty, Config.DEFAULT_RANK_ID, Config.DEFAULT_RANK_ID,
                0, 0, 0, 0, 0, 0, cpuBattle.IsFirstAttacker ? selfUserId : 0u, new Rate(0), new Rate(0));
            BattleBackgroundModel background = new BattleBackgroundRepository().CreateById(cpuBattle.BackgroundId);
            param.SetBackground(background.BackgroundId, background.BgmName);
            param.SetBattleTitle(transition.ParamText1, transition.ParamText2);
            param.SetCpuBattleModel(cpuBattle);
            List<InitPlacementModel> placements = new InitPlacementRepository().CreateAll().FindAll(placement => placement.BattleId == cpuBattle.ID && placement.BattleType == BattleType.StoryBattle);
            if (placements.Count != 0)
            {
                param.SetInitialMana(placements[0].SelfInitialMana, placements[0].SelfInitialMaxMana, placements[0].OpponentInitialMana, placements[0].OpponentInitialMaxMana, placements);
            }
            return param;
        }

        public bool IsCompletedAllTutorialStep()
        {
            return CurrentTutorialStep >= COMPLETED_TUTORIAL_STEP;
        }

        /// <summary>
        /// Logs that the player reached the next detail of the current step (or the given detail).
        /// </summary>
        public void EnqueueCurrentTutorialStepDetail(int stepDetail = -1)
        {
            _stepDetail = stepDetail >= 0 ? stepDetail : _stepDetail + 1;
            AnalysisLogManager.Enqueue(AnalysisLog_FIRST_PLAY.Create(CurrentTutorialStep, _stepDetail));
        }

        /// <summary>
        /// Forgets on the device which tutorials are finished (the first-play step is the server's).
        /// </summary>
        public void ResetTutorialData()
        {
            foreach (TutorialKey key in System.Enum.GetValues(typeof(TutorialKey)))
            {
                PreferenceAccessor.PreferenceAccessor.Instance.DeleteKey(_FinishedKey(key.ToString(), string.Empty));
            }
            PreferenceAccessor.PreferenceAccessor.Instance.DeleteKey(_LATEST_KEY);
            PreferenceAccessor.PreferenceAccessor.Instance.Save();
            _stepDetail = 0;
        }
    }
}
