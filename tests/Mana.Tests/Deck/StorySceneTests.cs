using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Story;
using Mana.GameComponent.Story.Controller;
using Mana.GameComponent.Story.UI.Modal;
using Mana.Model.Deck;
using Mana.Model.SceneParameter;
using Mana.Model.Story;
using Mana.Repository.PlayerData;
using Mana.Tests.Services;
using TeldaRel.Transaction;
using UnityEngine;
using Xunit;

namespace Mana.Tests.Deck
{
    /// <summary>
    /// The story scene started as its root starts it (the state machine's "init", then "main") over the server
    /// stand-in: worlds, stages, the stage detail, and the scenario and battle stages handed on to their scenes.
    /// </summary>
    public class StorySceneTests
    {
        private const uint _Episode = 1;
        private const uint _LockedEpisode = 2;
        private const uint _World = 11;
        private const uint _ScenarioStage = 111;
        private const uint _BattleStage = 112;
        private const uint _LockedStage = 113;
        private const uint _CpuBattle = 7;

        private static IDictionary Row(params (string Key, object Value)[] fields)
        {
            var row = new Dictionary<string, object>();
            foreach (var field in fields)
            {
                row[field.Key] = field.Value;
            }
            return row;
        }

        private static IDictionary Stage(uint id, StageType type, uint cpuBattleId, int order, params uint[] lockStages)
        {
            return Row(("ID", (long)id), ("WorldId", (long)_World), ("StageType", (long)type), ("CpuBattleId", (long)cpuBattleId),
                ("StageTypeDescription", ""), ("DisplayOrder", (long)order), ("LockConditionStageIds", new ArrayList(lockStages.Select(s => (object)(long)s).ToList())),
                ("RewardType1", 0L), ("RewardNum1", 0L), ("RewardItemId1", 0L), ("RewardType2", 0L), ("RewardNum2", 0L), ("RewardItemId2", 0L),
                ("WinCharacterId", 0L), ("LoseCharacterId", 0L), ("InfoImageId", 0L), ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00"));
        }

        /// <summary>
        /// Two normal episodes, the second locked behind the first; one world with a scenario stage, a battle stage
        /// and a stage locked behind the battle.
        /// </summary>
        private static void _LoadStory()
        {
            HeapManager.Put(new StoryEpisodeMaster(new ArrayList
            {
                Row(("ID", (long)_Episode), ("ImageId", 1L), ("DisplayOrder", 1L), ("IsEvent", false), ("LockConditionEpisodeIds", new ArrayList()),
                    ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
                Row(("ID", (long)_LockedEpisode), ("ImageId", 2L), ("DisplayOrder", 2L), ("IsEvent", false), ("LockConditionEpisodeIds", new ArrayList { (long)_Episode }),
                    ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
            }).CloneRaw());
            HeapManager.Put(new StoryWorldMaster(new ArrayList
            {
                Row(("ID", (long)_World), ("EpisodeId", (long)_Episode), ("ImageId", 1L), ("BgmName", ""), ("DisplayOrder", 1L), ("LockConditionWorldIds", new ArrayList()),
                    ("StartDate", "2017/01/01 00:00:00"), ("EndDate", "2099/01/01 00:00:00")),
            }).CloneRaw());
            HeapManager.Put(new StoryStageMaster(new ArrayList
            {
                Stage(_ScenarioStage, StageType.Scenario, 0, 1),
                Stage(_BattleStage, StageType.Battle, _CpuBattle, 2),
                Stage(_LockedStage, StageType.Battle, _CpuBattle, 3, _BattleStage),
            }).CloneRaw());
            HeapManager.Put(new CpuBattleMaster(new ArrayList
            {
                Row(("ID", (long)_CpuBattle), ("PlayerHp", 20L), ("EnemyHp", 20L), ("AILogicType", 0L), ("AILogicId", 0L),
                    ("EnemyCardIds", new ArrayList { (long)DeckMasterData.Soldier }), ("EnemyGuardianId", (long)DeckMasterData.OtherGuardian),
                    ("PlayerCardIds", new ArrayList()), ("PlayerGuardianId", 0L), ("OptionalEnemyName", ""), ("OptionalEnemyAllianceId", 0L),
                    ("IsPlayerDeckShuffle", true), ("IsEnemyDeckShuffle", true), ("IsFirstAttacker", true), ("HasTimeLimit", false), ("HasMulligan", true),
                    ("HasMenu", true), ("HasGuardianChat", false), ("BackgroundId", 1L)),
            }).CloneRaw());
            HeapManager.Put(new InitPlacementMaster(new ArrayList()).CloneRaw());
            HeapManager.Put(new BattleBackgroundMaster(new ArrayList { Row(("ID", 1L), ("BackgroundId", 1L), ("BgmName", "bgm_battle"), ("IsRandomAvailable", false)) }).CloneRaw());
        }

        private static StorySceneController _StartScene(params UserDeck[] decks)
        {
            ServerSession.NewPlayer();
            DeckMasterData.Load();
            _LoadStory();
            DeckMasterData.GivePlayer(new Dictionary<uint, int> { { DeckMasterData.Soldier, 3 } }, 0, decks);
            return _BuildScene();
        }

        /// <summary>
        /// The story scene loaded (again): what the switch to "StoryScene" brings up.
        /// </summary>
        private static StorySceneController _BuildScene()
        {
            DeckScene.UseResources();

            var wiring = DeckScene.NewWiring()
                .Prefab("NormalWorldSelectContainer._eventBannerPrefab", typeof(Mana.GameComponent.Story.UI.WorldSelect.EventBannerButton));
            // The stage lists' eyecatch is the normal one on the normal list and the event one on the event list.
            wiring.Override("StageSelectContainer._eyecatch", owner =>
            {
                var child = SceneWiring.NewObject("Eyecatch");
                child.transform.SetParent(owner.transform, false);
                var type = owner.GetComponent<Mana.GameComponent.Story.UI.StageSelect.NormalStageSelectContainer>() != null
                    ? typeof(Mana.GameComponent.Story.UI.Common.NormalStageEyecatch) : typeof(Mana.GameComponent.Story.UI.Common.EventStageEyecatch);
                return wiring.Wire(child, type);
            });
            var rootObject = SceneWiring.NewObject("StoryScene");
            rootObject.SetActive(false);
            var stateObject = SceneWiring.NewObject("StateMachine");
            stateObject.transform.SetParent(rootObject.transform, false);
            var stateMachine = stateObject.AddComponent<ManaStateMachine>();
            stateObject.AddComponent<StoryStateInit>();
            stateObject.AddComponent<StoryStateMain>();
            var controller = wiring.Build<StorySceneController>("StorySceneController", rootObject.transform);
            rootObject.SetActive(true);
            // What the scene's root does on start.
            stateMachine.Initialize();
            stateMachine.Goto("init");
            EngineLoop.RunUntil(() => stateMachine.CurrentState != null && stateMachine.CurrentState.StateName == "main", 30);
            Assert.True(stateMachine.CurrentState.StateName == "main", "the scene stopped in " + stateMachine.CurrentState.StateName + ": "
                + string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            return controller;
        }

        [Fact]
        public void WorldsAndStages_LockedOnesLeftOut_ScenarioAndBattleStagesGoToTheirScenes()
        {
            var deck = new UserDeck(1, "mine", DeckMasterData.Alliance, DeckMasterData.Guardian,
                new List<uint> { DeckMasterData.Soldier, DeckMasterData.Soldier, DeckMasterData.Soldier }, "2026/12/01 00:00:00");
            var controller = _StartScene(deck);
            var transition = controller.TransitionController;

            // The world map: the second episode waits for the first to be complete.
            var episodes = controller.ProgressController.CreateEpisodeList(false);
            Assert.Equal(new uint[] { _Episode }, episodes.Select(e => e.EpisodeModel.ID).ToArray());
            var episode = episodes.Single();
            var world = episode.GetWorldById(_World);

            // The world's stages: the one behind the battle stage is not shown yet.
            transition.SelectNormalWorld(world, episode, Vector3.zero);
            EngineLoop.RunFrames(60);
            var stages = controller.ProgressController.CreateStageList(world.WorldModel, episode.EpisodeModel);
            Assert.Equal(new uint[] { _BattleStage, _ScenarioStage }, stages.Select(s => s.StageModel.ID).OrderByDescending(id => id).ToArray());

            transition.ShowStageDetail(stages.Single(s => s.StageModel.ID == _BattleStage));
            Assert.True(controller.GetComponentInChildren<StageDetailModalWindow>(true).IsOpen);

            // The scenario stage: its start is saved, then the scenario scene gets the stage.
            transition.SelectStage(stages.Single(s => s.StageModel.ID == _ScenarioStage), world, episode);
            EngineLoop.RunFrames(10);
            Assert.Equal("ScenarioScene", TeldaRel.Scene.SceneSwitchManager.CurrentSceneName);
            var scenarioParam = (ScenarioSceneParam)TeldaRel.Scene.SceneSwitchManager.GetParameterAndDelete();
            Assert.Equal(_ScenarioStage, scenarioParam.StoryStage.StageModel.ID);
            ServerSession.LoadPlayerData();
            Assert.NotEqual(StoryProgress.New, new UserStoryProgressRepository().CreateByTarget(_ScenarioStage, StoryTargetType.Stage).Progress);

            // Back from the scenario (the story scene loads again); the battle stage: the player's deck is picked and
            // confirmed, then the battle scene starts.
            controller = _BuildScene();
            transition = controller.TransitionController;
            stages = controller.ProgressController.CreateStageList(world.WorldModel, episode.EpisodeModel);
            transition.SelectStage(stages.Single(s => s.StageModel.ID == _BattleStage), world, episode);
            transition.ShowDeckConfirm(new UserDeckRepository().CreateAll().Select(model => new UserDeck(model)).Single());
            transition.StartBattle();
            EngineLoop.RunUntil(() => TeldaRel.Scene.SceneSwitchManager.CurrentSceneName == "BattleScene", 100);
            Assert.True(TeldaRel.Scene.SceneSwitchManager.CurrentSceneName == "BattleScene", string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            var battleParam = TeldaRel.Scene.SceneSwitchManager.GetParameterAndDelete() as BattleSceneParam;
            Assert.NotNull(battleParam);
        }
    }
}
