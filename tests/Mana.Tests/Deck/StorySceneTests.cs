/*
 * Runs the story scene end to end under xUnit. Each test seeds a new player whose master tables
 * are built here from dictionary rows, builds the story scene, and pumps the engine loop until the
 * scene's state machine reaches "main". _StartScene runs _NewPlayer and then _EnterStory, and
 * _EnterStory hands over to _WaitForStory, which polls _StoryState. The tests then drive the
 * progress and transition controllers, tap UI components directly, and check
 * DeckScene.BattleParam, the scenario scene, or player data reloaded through ServerSession. Scenes
 * are found with FindObjectOfType, so a test replaces an old story scene only after its root is
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Story;
using Mana.GameComponent.Story.Controller;
using Mana.GameComponent.Scenario.Controller;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Story.UI.Modal;
using Mana.Model.Deck;
using Mana.Model.SceneParameter;
using Mana.Model.Story;
using Mana.Repository.PlayerData;
using Mana.Tests.Services;
using TeldaRel.Transaction;
using UnityEngine;
using Mana.Start;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Deck
{
    /// <summary>
    /// The story scene started as its root starts it (the state machine's "init", then "main") over the server
    /// stand-in: worlds, stages, the stage detail, and the scenario and battle stages handed on to their scenes.
    /// </summary>
    public class StorySceneTests
    {
        /// <summary>
        /// These ids are wired into the tables built by _StoryTables. _LockedEpisode is locked
        /// behind _Episode, _LockedStage is locked behind BattleStage, and _LockedEventWorld is
        /// locked behind _EventWorld.
        /// </summary>
        private const uint _Episode = 1;
        private const uint _LockedEpisode = 2;
        private const uint _World = 11;
        private const uint _ScenarioStage = 111;
        /// <summary>
        /// These are internal so other test classes can check what SelectBattleStage hands on.
        /// BattleStageDust is the battle stage's reward, and BattleStageInfoTitle is the info title
        /// that SelectBattleStage gives the stage texts.
        /// </summary>
        internal const uint BattleStage = 112;
        internal const int BattleStageDust = 50;
        internal const string BattleStageInfoTitle = "Summoning sickness";
        private const uint _LockedStage = 113;
        private const uint _CpuBattle = 7;
        private const uint _EventEpisode = 3;
        private const uint _EventWorld = 31;
        private const uint _LockedEventWorld = 32;
        private const uint _EventStage = 311;

        /// <summary>
        /// This overload has no dust reward and passes 0, so the row's first reward slot stays
        /// empty. A uint does not convert implicitly to int, so Stage(_LockedStage, Battle,
        /// _CpuBattle, 3, BattleStage) resolves here, with lockStages = { BattleStage }.
        /// </summary>
        private static IDictionary Stage(uint id, StageType type, uint cpuBattleId, int order, params uint[] lockStages)
        {
            return Stage(id, type, cpuBattleId, order, 0, lockStages);
        }

        /// <summary>
        /// This overload puts the stage in _World. Calls that name dustReward, such as the scenario
        /// stage's dustReward: 100, resolve here.
        /// </summary>
        private static IDictionary Stage(uint id, StageType type, uint cpuBattleId, int order, int dustReward, params uint[] lockStages)
        {
            return StageIn(_World, id, type, cpuBattleId, order, dustReward, lockStages);
        }

        /// <summary>
        /// Builds a stage row with every id widened to long and the lock list as an ArrayList of
        /// boxed longs. A positive dustReward sets RewardType1 to Dust, so BattleStage with 50 gets
        /// RewardType1 Dust and RewardNum1 50. With 0, both fields are 0. The second reward slot is
        /// always empty.
        /// </summary>
        private static IDictionary StageIn(uint worldId, uint id, StageType type, uint cpuBattleId, int order, int dustReward, params uint[] lockStages)
        {
            return Row(("ID", (long)id), ("WorldId", (long)worldId), ("StageType", (long)type), ("CpuBattleId", (long)cpuBattleId),
                ("StageTypeDescription", ""), ("DisplayOrder", (long)order), ("LockConditionStageIds", new ArrayList(lockStages.Select(s => (object)(long)s).ToList())),
                ("RewardType1", dustReward > 0 ? (long)StoryRewardType.Dust : 0L), ("RewardNum1", (long)dustReward), ("RewardItemId1", 0L), ("RewardType2", 0L), ("RewardNum2", 0L), ("RewardItemId2", 0L),
                ("WinCharacterId", 0L), ("LoseCharacterId", 0L), ("InfoImageId", 0L), ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00"));
        }

        /// <summary>
        /// Two normal episodes, the second locked behind the first; one world with a scenario stage, a battle stage
        /// and a stage locked behind the battle.
        /// </summary>
        private static List<TeldaRel.Transaction.Dao> _StoryTables()
        {
            // The event episode is flagged IsEvent and owns _EventWorld and _LockedEventWorld. The
            // CPU battle row gives the enemy ten Soldier cards. The scenario rows are keyed by
            // AnimationId = _ScenarioStage and have two groups.
            return new List<TeldaRel.Transaction.Dao>
            {
                new StoryEpisodeMaster(new ArrayList
                {
                    Row(("ID", (long)_Episode), ("ImageId", 1L), ("DisplayOrder", 1L), ("IsEvent", false), ("LockConditionEpisodeIds", new ArrayList()),
                        ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
                    Row(("ID", (long)_LockedEpisode), ("ImageId", 2L), ("DisplayOrder", 2L), ("IsEvent", false), ("LockConditionEpisodeIds", new ArrayList { (long)_Episode }),
                        ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
                    Row(("ID", (long)_EventEpisode), ("ImageId", 3L), ("DisplayOrder", 1L), ("IsEvent", true), ("LockConditionEpisodeIds", new ArrayList()),
                        ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
                }),
                new StoryWorldMaster(new ArrayList
                {
                    Row(("ID", (long)_World), ("EpisodeId", (long)_Episode), ("ImageId", 1L), ("BgmName", ""), ("DisplayOrder", 1L), ("LockConditionWorldIds", new ArrayList()),
                        ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
                    Row(("ID", (long)_EventWorld), ("EpisodeId", (long)_EventEpisode), ("ImageId", 1L), ("BgmName", ""), ("DisplayOrder", 1L), ("LockConditionWorldIds", new ArrayList()),
                        ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
                    Row(("ID", (long)_LockedEventWorld), ("EpisodeId", (long)_EventEpisode), ("ImageId", 1L), ("BgmName", ""), ("DisplayOrder", 2L), ("LockConditionWorldIds", new ArrayList { (long)_EventWorld }),
                        ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
                }),
                new StoryStageMaster(new ArrayList
                {
                    Stage(_ScenarioStage, StageType.Scenario, 0, 1, dustReward: 100),
                    Stage(BattleStage, StageType.Battle, _CpuBattle, 2, dustReward: BattleStageDust),
                    Stage(_LockedStage, StageType.Battle, _CpuBattle, 3, BattleStage),
                    StageIn(_EventWorld, _EventStage, StageType.Battle, _CpuBattle, 1, 0),
                }),
                new CpuBattleMaster(new ArrayList
                {
                    Row(("ID", (long)_CpuBattle), ("PlayerHp", 20L), ("EnemyHp", 4L), ("AILogicType", 0L), ("AILogicId", 0L),
                        ("EnemyCardIds", new ArrayList(Enumerable.Repeat((object)(long)DeckMasterData.Soldier, 10).ToList())), ("EnemyGuardianId", (long)DeckMasterData.OtherGuardian),
                        ("PlayerCardIds", new ArrayList()), ("PlayerGuardianId", 0L), ("OptionalEnemyName", ""), ("OptionalEnemyAllianceId", 0L),
                        ("IsPlayerDeckShuffle", true), ("IsEnemyDeckShuffle", true), ("IsFirstAttacker", true), ("HasTimeLimit", false), ("HasMulligan", true),
                        ("HasMenu", true), ("HasGuardianChat", false), ("BackgroundId", 1L)),
                }),
                new InitPlacementMaster(new ArrayList()),
                // The scenario of the scenario stage: music, then the camera, then the scenario ends.
                new ScenarioAnimationMaster(new ArrayList
                {
                    Row(("ID", 1L), ("AnimationId", (long)_ScenarioStage), ("GroupId", 1L), ("StartFrameNum", 0L), ("EventType", (long)Mana.Model.Scenario.ScenarioEventType.BGM),
                        ("PrefabName", ""), ("AnimationName", ""), ("CommandType", 0L), ("VoiceFile", ""), ("SoundFile", "bgm_story_1")),
                    Row(("ID", 2L), ("AnimationId", (long)_ScenarioStage), ("GroupId", 2L), ("StartFrameNum", 0L), ("EventType", (long)Mana.Model.Scenario.ScenarioEventType.ScenarioCamera),
                        ("PrefabName", "ScenarioCamera"), ("AnimationName", "Shake"), ("CommandType", 0L), ("VoiceFile", ""), ("SoundFile", "")),
                }),
                new BattleBackgroundMaster(new ArrayList { Row(("ID", 1L), ("BackgroundId", 1L), ("BgmName", "bgm_battle"), ("IsRandomAvailable", false)) }),
            };
        }

        /// <summary>
        /// Every test that needs the scene standing goes through this path. Decks passed here
        /// become the new player's decks.
        /// </summary>
        private static StorySceneController _StartScene(params UserDeck[] decks)
        {
            _NewPlayer(decks);
            return _EnterStory();
        }

        private static void _NewPlayer(params UserDeck[] decks)
        {
            // The player's cards are three Soldier and one GuardianOnly, so a deck of three
            // Soldiers is fully owned. The master tables are rebuilt on each call.
            DeckMasterData.NewPlayer(new Dictionary<uint, int> { { DeckMasterData.Soldier, 3 }, { DeckMasterData.GuardianOnly, 1 } }, 0, _StoryTables(), decks);
        }

        /// <summary>The story scene built by the start, once it stands.</summary>
        private static StorySceneController _EnterStory()
        {
            // Resources and the switched scenes are set up before Story is built, so the later
            // switches from the story to the scenario and battle scenes have targets.
            Program.UseResources();
            DeckScene.BuildSwitchedScenes();
            Program.BuildScene("Story");
            return _WaitForStory();
        }

        /// <summary>The story scene (as built last) once its root has taken it through "init" to "main".</summary>
        private static StorySceneController _WaitForStory()
        {
            // RunUntil stops at its limit without failing. The assert that follows reports the
            // state reached and every exception the loop collected, so a stall shows its cause.
            EngineLoop.RunUntil(() => _StoryState() == "main", 300);
            Assert.True(_StoryState() == "main", "the story scene stopped in " + _StoryState() + ": " + string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            return UnityEngine.Object.FindObjectOfType<StorySceneController>();
        }

        private static string _StoryState()
        {
            var controller = UnityEngine.Object.FindObjectOfType<StorySceneController>();
            // The state machine is looked up among the children of the controller's parent, not on
            // the controller itself. "none" covers a missing controller or machine, so polling
            // continues instead of throwing.
            var machine = controller != null ? controller.transform.parent.GetComponentInChildren<ManaStateMachine>() : null;
            return machine != null && machine.CurrentState != null ? machine.CurrentState.StateName : "none";
        }

        /// <summary>The world map's button of this world, tapped (its stage list opens).</summary>
        private static void _TapWorld(StorySceneController controller, uint worldId)
        {
            // Inactive buttons are included. SingleOrDefault throws if two buttons share the world
            // id, and gives null when none matches, which the assert turns into a readable
            // failure.
            var button = controller.GetComponentsInChildren<Mana.GameComponent.Story.UI.WorldSelect.WorldButton>(true).SingleOrDefault(b => b.StoryWorld.WorldModel.ID == worldId);
            Assert.True(button != null, "no button for world " + worldId);
            button.ClickWorldButton();
            // Sixty frames let the stage list open before its container is checked for being
            // active.
            EngineLoop.RunFrames(60);
            Assert.True(controller.GetComponentInChildren<Mana.GameComponent.Story.UI.StageSelect.NormalStageSelectContainer>(true).gameObject.activeSelf, "no stage list");
            DeckScene.AssertNoErrors();
        }

        /// <summary>
        /// A new player with this deck in the story scene (the battle stage's info in the stage texts): the battle stage
        /// selected, the deck confirmed; returns what the story's battle start handed to the switch.
        /// </summary>
        internal static BattleSceneParam SelectBattleStage(UserDeck deck)
        {
            // The stage texts must reach the server session before LoadMasters runs, and the
            // masters must be loaded before the scene is built, so this order is needed.
            _NewPlayer(deck);
            // The battle stage's info, which its first clear adds to its rewards.
            var builder = new FlatBuffers.FlatBufferBuilder(128);
            // The two strings are created inside the argument list, so they are written before the
            // entry table starts. FlatBuffers needs a table's strings to be finished before the
            // table itself is built.
            int entry = StoryStageTextMasterRawEntry.CreateStoryStageTextMasterRawEntry(builder, BattleStage,
                InfoTitle: builder.CreateString(BattleStageInfoTitle).Value, InfoDescription: builder.CreateString("Units attack the turn after they are played.").Value);
            // The root holds a one-entry vector. SizedByteArray returns only the bytes in use, not
            // the builder's whole 128-byte buffer.
            builder.Finish(StoryStageTextMasterRaw.CreateStoryStageTextMasterRaw(builder, StoryStageTextMasterRaw.CreateEntriesVector(builder, new[] { entry })));
            ServerSession.GiveTexts(nameof(StoryStageTextMaster), builder.SizedByteArray());
            ServerSession.LoadMasters();
            var controller = _EnterStory();
            // Single holds because the second normal episode is still locked and the event episode
            // is not listed with false.
            var episode = controller.ProgressController.CreateEpisodeList(false).Single();
            var world = episode.GetWorldById(_World);
            _TapWorld(controller, _World);
            var stage = controller.ProgressController.CreateStageList(world.WorldModel, episode.EpisodeModel).Single(s => s.StageModel.ID == BattleStage);
            controller.TransitionController.SelectStage(stage, world, episode);
            EngineLoop.RunFrames(30);
            // The new player has only the given deck, so the first frame holding a deck is that
            // deck.
            controller.GetComponentsInChildren<Mana.GameComponent.Common.UI.DeckSelect.DeckBaseContainer>(true).First(frame => frame.GetDeck() != null).OnFrameClicked();
            controller.GetComponentInChildren<ConfirmDeckModalWindow>(true).ClickYesButton();
            // If the battle start never sets BattleParam within the limit, the value returned is
            // whatever DeckScene holds, which the caller's assertions then see.
            EngineLoop.RunUntil(() => DeckScene.BattleParam != null, 100);
            return DeckScene.BattleParam;
        }

        [Fact]
        public void FirstLanding_ShowsTheWorldMapsTutorial_TappedThrough_NotOnTheNextLanding()
        {
            _NewPlayer();
            // The tutorial for the world map's first landing is given after the player is made and
            // before the scene is built, so that the first landing shows it.
            Mana.Tests.Menu.MainMenuSceneTests.NewDevice();
            // The story's tutorial rows are those of animation id 2.
            Mana.Tests.Menu.ScreenTutorial.Give(2, Mana.Model.Tutorial.TutorialEventTrigger.StoryWorldSelectFirstLanding);

            var controller = _EnterStory();
            // The tutorial has to be tapped through for it to count as seen on the next landing.
            Mana.Tests.Menu.ScreenTutorial.TapThrough(controller.TutorialController);

            // Destroy takes effect at the end of the frame. The single frame run before
            // re-entering keeps FindObjectOfType in _EnterStory from finding the old controller.
            UnityEngine.Object.Destroy(controller.transform.root.gameObject);
            EngineLoop.RunFrames(1);
            controller = _EnterStory();
            Mana.Tests.Menu.ScreenTutorial.AssertNotShown(controller.TutorialController);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void WorldEpisodeAndStageSelect_BattleStageHandedToTheBattleScene_LockedOnesAndAnIllegalDeckRefused()
        {
            // This deck's guardian is Guardian, yet it holds the GuardianOnly card. The test
            // expects a deck like this to open the banned-card list instead of being confirmed.
            var illegal = new UserDeck(1, "other guardian's card", DeckMasterData.Alliance, DeckMasterData.Guardian,
                new List<uint> { DeckMasterData.Soldier, DeckMasterData.GuardianOnly }, "2026/12/02 00:00:00");
            var deck = new UserDeck(2, "mine", DeckMasterData.Alliance, DeckMasterData.Guardian,
                new List<uint> { DeckMasterData.Soldier, DeckMasterData.Soldier, DeckMasterData.Soldier }, "2026/12/01 00:00:00");
            var controller = _StartScene(illegal, deck);
            var transition = controller.TransitionController;

            // The world map: the second episode waits for the first to be complete.
            var episodes = controller.ProgressController.CreateEpisodeList(false);
            // Only _Episode is listed. _LockedEpisode waits on it, and the event episode is left
            // out because the list is created with false.
            Assert.Equal(new uint[] { _Episode }, episodes.Select(e => e.EpisodeModel.ID).ToArray());
            var episode = episodes.Single();
            var world = episode.GetWorldById(_World);

            // The world's button: its stages, the one behind the battle stage not shown yet.
            _TapWorld(controller, _World);
            var stages = controller.ProgressController.CreateStageList(world.WorldModel, episode.EpisodeModel);
            // Sorting descending makes the check independent of list order, giving 112 then 111.
            // Stage 113 is absent because BattleStage has not been cleared.
            Assert.Equal(new uint[] { BattleStage, _ScenarioStage }, stages.Select(s => s.StageModel.ID).OrderByDescending(id => id).ToArray());
            // Opening the stage detail is checked on its own, before the stage is selected for
            // battle.
            transition.ShowStageDetail(stages.Single(s => s.StageModel.ID == BattleStage));
            Assert.True(controller.GetComponentInChildren<StageDetailModalWindow>(true).IsOpen);

            // The battle stage: the deck list. The deck with another guardian's card only gets its cards named; the
            // player's other deck is confirmed, and the battle scene gets the stage's battle.
            transition.SelectStage(stages.Single(s => s.StageModel.ID == BattleStage), world, episode);
            // Thirty frames let the deck list build before its frames are collected. Frames with
            // no deck are filtered out.
            EngineLoop.RunFrames(30);
            var frames = controller.GetComponentsInChildren<Mana.GameComponent.Common.UI.DeckSelect.DeckBaseContainer>(true).Where(frame => frame.GetDeck() != null).ToList();
            frames.First(frame => frame.GetDeck().ID == 1).OnFrameClicked();
            Assert.True(controller.GetComponentInChildren<Mana.GameComponent.Deck.UI.Modal.DeckBanCardListModalWindow>(true).IsOpen);
            var confirm = controller.GetComponentInChildren<ConfirmDeckModalWindow>(true);
            // The confirm window may not exist yet, in which case it is null, or it may exist but
            // be closed. Either way, deck 1 must not reach confirmation.
            Assert.True(confirm == null || !confirm.IsOpen);
            frames.First(frame => frame.GetDeck().ID == 2).OnFrameClicked();
            confirm = controller.GetComponentInChildren<ConfirmDeckModalWindow>(true);
            Assert.True(confirm.IsOpen);
            confirm.ClickYesButton();
            EngineLoop.RunUntil(() => DeckScene.BattleParam != null, 100);
            Assert.True(DeckScene.BattleParam != null, "no battle: " + string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            Assert.Equal(Mana.Model.Battle.BattleType.StoryBattle, DeckScene.BattleParam.Type);
            // The confirmed deck's card ids, three Soldiers in order, are what the battle receives
            // as the player's cards.
            Assert.Equal(deck.CardIdList.ToArray(), DeckScene.BattleParam.SelfCardIds);
            // The data is reloaded so the repository reads what the server saved. Starting the
            // battle must have moved the stage off New.
            ServerSession.LoadPlayerData();
            Assert.NotEqual(StoryProgress.New, new UserStoryProgressRepository().CreateByTarget(BattleStage, StoryTargetType.Stage).Progress);
        }

        [Fact]
        public void ScenarioStage_PlayedToTheEnd_ClearedWithItsRewardAndBackToTheStory_NoRewardOnAReplay()
        {
            var controller = _StartScene();
            var episode = controller.ProgressController.CreateEpisodeList(false).Single();
            var world = episode.GetWorldById(_World);
            _TapWorld(controller, _World);
            var stage = controller.ProgressController.CreateStageList(world.WorldModel, episode.EpisodeModel).Single(s => s.StageModel.ID == _ScenarioStage);

            // The scenario stage: its start is saved, then the scenario scene (built by the switch) plays it.
            controller.TransitionController.SelectStage(stage, world, episode);
            // The scenario scene is built by the scene switch, so it is polled for, and a missing
            // scene is reported with the loop's exceptions.
            EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<ScenarioSceneController>() != null, 100);
            var scenario = UnityEngine.Object.FindObjectOfType<ScenarioSceneController>();
            Assert.True(scenario != null, "no scenario scene: " + string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            EngineLoop.RunFrames(5);
            var stateMachine = scenario.ManaStateMachine;
            Assert.Equal("main", stateMachine.CurrentState.StateName);
            Assert.Equal(_ScenarioStage, scenario.ScenarioSceneParam.StoryStage.StageModel.ID);

            // The player taps through the groups; after the last one the result is saved.
            var hud = scenario.GetComponentInChildren<Mana.GameComponent.Scenario.UI.Main.HudContainer>(true);
            // The scenario has two groups. Up to five taps, each followed by 30 frames, are
            // allowed, and the loop stops as soon as the state leaves "main".
            for (int i = 0; i < 5 && stateMachine.CurrentState.StateName == "main"; i++)
            {
                hud.ClickScreen();
                EngineLoop.RunFrames(30);
            }
            Assert.Equal("result", stateMachine.CurrentState.StateName);
            // The reward is shown (the stage-clear window); a tap past each reward closes it.
            EngineLoop.RunFrames(30);
            var achieved = UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Achivement.UI.AchievedWindow>();
            Assert.True(achieved != null, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            Assert.Equal(Mana.Model.Reward.RewardType.Dust, achieved.CurrentReward.Type);
            // Up to ten passes are made. An open description window takes its Next button, and
            // otherwise the screen tap moves the stage-clear window past the current reward.
            for (int i = 0; i < 10 && !achieved.IsFinished; i++)
            {
                var description = UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Common.UI.Modal.AchievedDescriptionWindow>();
                if (description != null && description.IsOpen)
                {
                    description.ClickNextButton();
                }
                else
                {
                    achieved.OnClickScreen();
                }
                EngineLoop.RunFrames(30);
            }
            Assert.True(achieved.IsFinished, "the stage-clear window did not finish");
            // Back to the story scene (built by the switch), on the stage list of the cleared stage's world.
            EngineLoop.RunUntil(() => TeldaRel.Scene.SceneSwitchManager.CurrentSceneName == "StoryScene", 300);
            controller = _WaitForStory();
            // The scene parameter carries the stage just cleared, which is how the story returns
            // to that world's stage list.
            Assert.Equal(_ScenarioStage, controller.SceneParam.StoryStage.StageModel.ID);

            ServerSession.LoadPlayerData();
            Assert.Equal(StoryProgress.Cleared, new UserStoryProgressRepository().CreateByTarget(_ScenarioStage, StoryTargetType.Stage).Progress);
            // The 100 dust is the scenario stage's RewardNum1 from _StoryTables.
            Assert.Equal(100, new UserProfileRepository().CreateSingleOrDefault().DustNum);

            // Played again: the reward is for the first clear only.
            stage = controller.ProgressController.CreateStageList(world.WorldModel, episode.EpisodeModel).Single(s => s.StageModel.ID == _ScenarioStage);
            controller.TransitionController.SelectStage(stage, world, episode);
            EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<ScenarioSceneController>() != null, 100);
            scenario = UnityEngine.Object.FindObjectOfType<ScenarioSceneController>();
            EngineLoop.RunFrames(5);
            hud = scenario.GetComponentInChildren<Mana.GameComponent.Scenario.UI.Main.HudContainer>(true);
            for (int i = 0; i < 5 && scenario.ManaStateMachine.CurrentState.StateName == "main"; i++)
            {
                hud.ClickScreen();
                EngineLoop.RunFrames(30);
            }
            Assert.Equal("result", scenario.ManaStateMachine.CurrentState.StateName);
            // No reward window this time: straight back to the story, the dust as it was.
            controller = _WaitForStory();
            Assert.Null(UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Achivement.UI.AchievedWindow>());
            ServerSession.LoadPlayerData();
            // The dust stays at 100 because the reward was not paid a second time.
            Assert.Equal(100, new UserProfileRepository().CreateSingleOrDefault().DustNum);
        }

        [Fact]
        public void EventList_EpisodeAndItsOpenWorlds_LockedWorldOnlyDescribed()
        {
            var controller = _StartScene();
            var transition = controller.TransitionController;

            // The event list is opened through the transition controller. Sixty frames let it
            // build before the episode list is read.
            transition.ShowEventList();
            EngineLoop.RunFrames(60);
            // Passing true lists event episodes only, so the normal _Episode is absent and only
            // _EventEpisode appears.
            var events = controller.ProgressController.CreateEpisodeList(true);
            Assert.Equal(new uint[] { _EventEpisode }, events.Select(e => e.EpisodeModel.ID).ToArray());
            var episode = events.Single();

            // The event's second world waits for its first: it is not among the worlds to pick, only described.
            Assert.Equal(new uint[] { _LockedEventWorld }, episode.WorldList.Where(w => w.IsLocked).Select(w => w.WorldModel.ID).ToArray());
            transition.SelectEventEpisode(episode);
            EngineLoop.RunFrames(60);
            // A locked world is opened through its detail window instead of being selected.
            transition.ShowLockedWorldDetail(episode.GetWorldById(_LockedEventWorld), episode);
            var locked = controller.GetComponentInChildren<LockedWorldDetailModalWindow>(true);
            Assert.True(locked.IsOpen);
            // It pictures the one world it waits for.
            Assert.Equal(new[] { true, false, false, false, false }, locked.GetComponentsInChildren<Mana.GameComponent.Story.UI.WorldSelect.WorldThumb>(true)
                .Select(thumb => thumb.gameObject.activeSelf));

            // _EventWorld has no lock, so it can be selected directly.
            transition.SelectEventWorld(episode.GetWorldById(_EventWorld), episode);
            EngineLoop.RunFrames(60);
            var stages = controller.ProgressController.CreateStageList(episode.GetWorldById(_EventWorld).WorldModel, episode.EpisodeModel);
            // _EventStage is the only stage placed in _EventWorld, and its stage model carries the
            // event episode.
            Assert.Equal(new uint[] { _EventStage }, stages.Select(s => s.StageModel.ID).ToArray());
            Assert.True(stages.Single().EpisodeModel.IsEvent);
            DeckScene.AssertNoErrors();
        }
    }
}
