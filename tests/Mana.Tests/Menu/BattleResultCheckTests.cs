using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.Tutorial;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.SceneParameter;
using Mana.Service;
using Mana.Service.Colosseum;
using Mana.Service.Deck;
using Mana.Tests.Battle;
using Mana.Tests.Services;
using UnityEngine;
using Mana.Start;
using Xunit;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The main menu's battle result check: a rank battle cut off after its result was cached by the battle scene is
    /// sent on the next landing (BattleResultChecker through BattleResultSender), its cache deleted and the
    /// disconnection result modal shown.
    /// </summary>
    public class BattleResultCheckTests : System.IDisposable
    {
        private const uint OpponentId = 300001;

        public BattleResultCheckTests()
        {
            MainMenuSceneTests.NewDevice();
        }

        public void Dispose()
        {
            MainMenuSceneTests.LeaveScene();
        }

        /// <summary>A rank battle's info as the battle scene builds it from the matching's scene parameter.</summary>
        private static BattleSceneParam RankBattle(uint playerId, out BattleInfo battleInfo)
        {
            var guardianService = new GuardianService();
            var deck = new[] { BattleMasterData.Soldier, BattleMasterData.Soldier, BattleMasterData.Giant };
            var param = new BattleSceneParam(BattleType.RankBattle, playerId, OpponentId, deck, deck,
                guardianService.CreateById(BattleMasterData.GuardianId), guardianService.CreateById(BattleMasterData.GuardianId),
                Config.INITIAL_LIFE, Config.INITIAL_LIFE, "Self", "Opponent", "", "", 115, 115, 7, 11, 0, 0, 0, 0, playerId, new Rate(1500), new Rate(1500));
            battleInfo = new BattleInfo();
            battleInfo.InitializeBattleDataByBattleInitParam(new BattleInitParamService().CreateBattleInitParam(param));
            return param;
        }

        private static MainMenuTransitionController StartMainMenu(out Transform modalCanvas)
        {
            var transition = MenuScene.Get<MainMenuTransitionController>(MainMenuSceneTests.Land(), "_transitionController");
            modalCanvas = MenuScene.Get<Transform>(transition, "_screenModalCanvasTransform");
            return transition;
        }

        [Fact]
        public void CutOffRankBattleWon_IsSentOnTheNextLanding_CacheDeleted_ModalShown()
        {
            uint playerId = MenuScene.NewPlayer();
            MainMenuSceneTests.LoadMenuMasters();
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            SakashoServer.AddRanking(12, "rank_match_20001");

            // The battle scene caches the battle at its start as lost, and as won on reaching the result; then the
            // connection is cut before the result is sent.
            BattleInfo battleInfo;
            var param = RankBattle(playerId, out battleInfo);
            var checker = new BattleResultChecker();
            checker.Delete();
            checker.Put(battleInfo, false, param.CreatedAt);
            checker.Put(battleInfo, true);

            var transition = StartMainMenu(out Transform modalCanvas);
            Assert.Empty(EngineLoop.Exceptions);

            // The modal tells the player the result was saved; the landing waits for its OK.
            var modal = modalCanvas.GetComponentsInChildren<CommonModalWindow>().Single();
            Assert.Equal("MAIN_MENU_MODAL_DISCONNECTION_RESULT_SAVED_TITLE", MenuScene.Get<UnityEngine.UI.Text>(modal, "_titleText").text);
            Assert.Null(new BattleResultChecker().Get());
            Assert.NotEqual("Default", MenuScene.Get<object>(transition, "_currentState").ToString());
            MenuScene.Get<UIGameButton>(modal, "_okButton").onClick.Invoke();
            EngineLoop.RunFrames(60);
            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal("Default", MenuScene.Get<object>(transition, "_currentState").ToString());

            // Saved on the server: read again, the rank match holds the win and its star.
            ServerSession.LoadPlayerData();
            var userRankMatch = new RankMatchService().FindOrCreateUserRankMatchModel(20001);
            Assert.Equal(1u, userRankMatch.WinNum);
            Assert.Equal(0u, userRankMatch.LoseNum);
            Assert.Equal(1u, userRankMatch.StartNum);
        }

        [Fact]
        public void CutOffByAnErrorInTheBattle_IsNoContest_OnlyTheModal_NothingSent()
        {
            uint playerId = MenuScene.NewPlayer();
            MainMenuSceneTests.LoadMenuMasters();
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);

            // Won, then an error in the battle scene: the exception manager's log callback marks the cache no contest.
            BattleInfo battleInfo;
            var param = RankBattle(playerId, out battleInfo);
            var checker = new BattleResultChecker();
            checker.Delete();
            checker.Put(battleInfo, false, param.CreatedAt);
            checker.Put(battleInfo, true);
            UnityEngine.SceneManagement.SceneManager.SetActiveSceneName("BattleScene");
            BattleResultChecker.AddErrorInfoToCache("NullReferenceException", LogType.Exception);
            UnityEngine.SceneManagement.SceneManager.SetActiveSceneName("MainMenuScene");

            StartMainMenu(out Transform modalCanvas);
            Assert.Empty(EngineLoop.Exceptions);

            var modal = modalCanvas.GetComponentsInChildren<CommonModalWindow>().Single();
            Assert.Equal("MAIN_MENU_MODAL_DISCONNECTION_RESULT_NOCONTEST_TITLE", MenuScene.Get<UnityEngine.UI.Text>(modal, "_titleText").text);
            Assert.Null(new BattleResultChecker().Get());
            ServerSession.LoadPlayerData();
            var userRankMatch = new RankMatchService().FindOrCreateUserRankMatchModel(20001);
            Assert.Equal(0u, userRankMatch.WinNum);
            Assert.Equal(0u, userRankMatch.StartNum);
        }
    }
}
