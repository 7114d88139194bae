using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.Tutorial;
using Mana.MasterContext;
using Mana.Model.Story;
using Mana.Repository.MasterData;
using Mana.Service.Scenario;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using UnityEngine;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The main menu's review induction: a review condition the game saved in the profile (here the first clear of a
    /// story world) asks for a store review on the next landing, once.
    /// </summary>
    public class ReviewInductionTests : System.IDisposable
    {
        private const string StoreUrl = "https://store.example.com/mana";
        private const uint Episode = 1;
        private const uint World = 11;
        private const uint Stage = 111;

        private readonly string _persistentDataPath;

        public ReviewInductionTests()
        {
            MainMenuSceneTests.NewDevice();
            // A fresh device: its preferences hold no review asked or given.
            _persistentDataPath = Application.persistentDataPath;
            Application.persistentDataPath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "persistent");
        }

        public void Dispose()
        {
            MainMenuSceneTests.LeaveScene();
            Application.persistentDataPath = _persistentDataPath;
        }

        /// <summary>
        /// The landing's master tables, review induction on with its store URL, and one story world of one scenario
        /// stage, given to the server stand-in and read by the title's master data step.
        /// </summary>
        private static void _LoadMasters()
        {
            MainMenuSceneTests.LoadMenuMasters();
            var various = new ArrayList(new VariousRepository().CreateAll().Select(m => Row(("ID", (long)m.ID), ("Key", m.Key), ("Value", m.Value))).ToList());
            various.Add(Row(("ID", 101L), ("Key", "DENIED_REVIEW_INDUCTION"), ("Value", "NO")));
            various.Add(Row(("ID", 102L), ("Key", "REVIEW_STORE_URL"), ("Value", StoreUrl)));
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[]
            {
                new VariousMaster(various),
                new StoryEpisodeMaster(new ArrayList
                {
                    Row(("ID", (long)Episode), ("ImageId", 1L), ("DisplayOrder", 1L), ("IsEvent", false), ("LockConditionEpisodeIds", new ArrayList()),
                        ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
                }),
                new StoryWorldMaster(new ArrayList
                {
                    Row(("ID", (long)World), ("EpisodeId", (long)Episode), ("ImageId", 1L), ("BgmName", ""), ("DisplayOrder", 1L), ("LockConditionWorldIds", new ArrayList()),
                        ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
                }),
                new StoryStageMaster(new ArrayList
                {
                    Row(("ID", (long)Stage), ("WorldId", (long)World), ("StageType", (long)StageType.Scenario), ("CpuBattleId", 0L), ("StageTypeDescription", ""),
                        ("DisplayOrder", 1L), ("LockConditionStageIds", new ArrayList()), ("RewardType1", 0L), ("RewardNum1", 0L), ("RewardItemId1", 0L),
                        ("RewardType2", 0L), ("RewardNum2", 0L), ("RewardItemId2", 0L), ("WinCharacterId", 0L), ("LoseCharacterId", 0L), ("InfoImageId", 0L),
                        ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
                }),
            });
            ServerSession.LoadMasters();
        }

        /// <summary>MenuRoot's start of the main menu: the scene controller and its landing checks.</summary>
        private static MainMenuSceneController _Land()
        {
            var scene = MainMenuSceneTests.Land();
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            var transition = MenuScene.Get<MainMenuTransitionController>(scene, "_transitionController");
            Assert.Equal("Default", MenuScene.Get<object>(transition, "_currentState").ToString());
            return scene;
        }

        [Fact]
        public void WorldFirstCleared_NextLandingAsksForAReviewOnce_ReviewOpensTheStore()
        {
            MenuScene.NewPlayer();
            _LoadMasters();
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);

            // The player plays the world's only stage to its end: the scenario result saves the clear and, the world
            // being cleared for the first time, the review condition, in one transaction.
            var services = new ScenarioServiceManager();
            services.Initialize();
            var tx = new StorableClaimAchievementTransaction();
            var result = services.ScenarioResultService.StoreScenarioStageClear(tx, Stage, GameSingleton<TimeManager>.Instance.GetCurrentJSTTime());
            Assert.True(result.IsWorldFristCleared);
            services.ReviewService.CheckAndSaveStoryReviewTrigger(new StoryWorldRepository(MasterContextMap.Default).CreateById(World), tx);
            ServerSession.Wait(tx.Commit());
            // The next start of the game reads the profile from the server.
            ServerSession.LoadPlayerData();

            var scene = _Land();
            var window = scene.GetComponentInChildren<ReviewInductionModalWindow>(true);
            Assert.True(window != null && window.IsOpen, "no review window on landing");
            Assert.Empty(Application.OpenedUrls);

            window.ClickReviewButton();
            Assert.Equal(new[] { StoreUrl }, Application.OpenedUrls);

            // Back on the main menu later (the scene loads again): no review window this time.
            UnityEngine.Object.Destroy(scene.transform.root.gameObject);
            EngineLoop.RunFrames(1);
            scene = _Land();
            Assert.Null(scene.GetComponentInChildren<ReviewInductionModalWindow>(true));
        }
    }
}
