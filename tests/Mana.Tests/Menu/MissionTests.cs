using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Achievement;
using Mana.GameComponent.Achivement.UI;
using Mana.GameComponent.Mission.Controller;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.Mission;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;
using Mana.Scene.Mission.Manager;
using Mana.Service;
using Mana.Service.Mission.MissionChecker;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using UniRx;
using UnityEngine;
using Mana.Start;
using Xunit;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// Missions and achievements: progress after a battle as the battle result records it, and the rewards claimed
    /// through the main menu's MissionAchievementController, with its reward windows.
    /// </summary>
    public class MissionTests
    {
        private static UserMissionModel Mission(uint missionId)
        {
            return GameSingleton<MissionManager>.Instance.UserMissionCollection.Entities.SingleOrDefault(m => m.MissionID == missionId);
        }

        [Fact]
        public void ProgressAfterBattle_CountsOnlyItsBattleType_ClearsAndOpensTheChild_AndIsSaved()
        {
            MenuScene.NewPlayer();
            var missions = GameSingleton<MissionManager>.Instance;
            Assert.Null(Mission(MenuScene.WinChildMissionId));

            // A story battle streak is not a rank battle streak: nothing moves.
            Assert.False(missions.CheckAndProgress(MissionConditionType.ContinuousWinNum, new ContinuousWinNumMissionParameter(BattleType.StoryBattle, 3)));
            Assert.Equal(0, Mission(MenuScene.WinStreakMissionId).CurrentNum);

            // Two, then three rank battle wins in a row: the mission is cleared and its child opened.
            Assert.True(missions.CheckAndProgress(MissionConditionType.ContinuousWinNum, new ContinuousWinNumMissionParameter(BattleType.RankBattle, 2)));
            Assert.False(Mission(MenuScene.WinStreakMissionId).IsClear());
            Assert.True(missions.CheckAndProgress(MissionConditionType.ContinuousWinNum, new ContinuousWinNumMissionParameter(BattleType.RankBattle, 3)));
            Assert.True(Mission(MenuScene.WinStreakMissionId).CanReceiveRewards());
            Assert.NotNull(Mission(MenuScene.WinChildMissionId));

            var tx = new StorableDaoTransaction();
            missions.Save(tx);
            ServerSession.Wait(tx.Commit());

            // The next start of the game reads the progress back.
            ServerSession.LoadPlayerData();
            ServicesMasterData.InitializeMissions();
            Assert.True(Mission(MenuScene.WinStreakMissionId).CanReceiveRewards());
            Assert.Equal(MissionStatus.Unlocked, Mission(MenuScene.WinChildMissionId).MissionStatus);
            Assert.Equal(0, Mission(MenuScene.WinChildMissionId).CurrentNum);
        }

        [Fact]
        public void ClaimRewards_GivesDustAndTheGemPrize_ShowsAWindowPerMission_AndCannotClaimTwice()
        {
            MenuScene.NewPlayer();
            var missions = GameSingleton<MissionManager>.Instance;
            missions.CheckAndProgress(MissionConditionType.ContinuousWinNum, new ContinuousWinNumMissionParameter(BattleType.RankBattle, 3));
            missions.CheckAndProgress(MissionConditionType.DeckSave, new DeckSaveMissionParameter(null));
            var tx = new StorableDaoTransaction();
            missions.Save(tx);
            ServerSession.Wait(tx.Commit());
            // The achievements' prizes as the title reads them.
            ServerSession.Wait(GameSingleton<AchievementManager>.Instance.InitializeAllAchievementListAsObservable());

            // The controller as the main menu scene holds it, with its reward window prefab.
            var canvas = new GameObject("ScreenModalCanvas");
            var prefab = MenuScene.Window<AchievedWindow>("AchievedWindow");
            prefab.gameObject.SetActive(false);
            var controller = new GameObject("MissionAchievementController").AddComponent<MissionAchievementController>();
            MenuScene.Set(controller, "_screenModalCanvasTransform", canvas.transform);
            MenuScene.Set(controller, "_achievementWindowPrefab", prefab.gameObject);
            controller.Initialize();

            bool finished = false;
            controller.StartProcess().Subscribe(_ => finished = true);
            EngineLoop.RunUntil(() => canvas.GetComponentsInChildren<AchievedWindow>().Any(w => w.gameObject.activeSelf), 60);

            // One window per cleared mission, one after the other; each shows its mission's rewards.
            var shown = new List<string>();
            for (int i = 0; i < 5 && !finished; i++)
            {
                var window = canvas.GetComponentsInChildren<AchievedWindow>().Single(w => w.gameObject.activeSelf && !w.IsFinished);
                shown.Add(window.CurrentReward.Type.ToString());
                window.OnClickScreen();
                EngineLoop.RunFrames(10);
            }
            Assert.True(finished);
            Assert.Equal(new[] { "Dust", "Gem" }, shown.OrderBy(s => s));

            // Saved on the server with the claim: the dust, the gems of the prize, both missions received.
            ServerSession.LoadPlayerData();
            ServicesMasterData.InitializeMissions();
            Assert.Equal(MenuScene.WinStreakDust, new UserProfileService().GetUserProfileModel().DustNum);
            Assert.Equal(MenuScene.GemPrizeCount, SakashoServer.Balances[100]);
            Assert.Equal(MissionStatus.ReceivedRewards, Mission(MenuScene.WinStreakMissionId).MissionStatus);
            Assert.Equal(MissionStatus.ReceivedRewards, Mission(MenuScene.GemMissionId).MissionStatus);

            // Nothing left to claim: the process ends at once and gives nothing more.
            finished = false;
            controller.StartProcess().Subscribe(_ => finished = true);
            EngineLoop.RunFrames(5);
            Assert.True(finished);
            ServerSession.LoadPlayerData();
            Assert.Equal(MenuScene.WinStreakDust, new UserProfileService().GetUserProfileModel().DustNum);
        }

        [Fact]
        public void ClaimCardReward_TheCardsAreGiven_AndTheWindowMarksTheCardNew()
        {
            MenuScene.NewPlayer();
            GameSingleton<MissionManager>.Instance.CheckAndProgress(MissionConditionType.SellCard, new SellCardMissionParameter());
            var tx = new StorableDaoTransaction();
            GameSingleton<MissionManager>.Instance.Save(tx);
            ServerSession.Wait(tx.Commit());
            Assert.Null(new UserCardPossessionRepository().CreateByCardId(Mana.Tests.Battle.BattleMasterData.Bolt));

            var canvas = new GameObject("ScreenModalCanvas");
            var prefab = MenuScene.Window<AchievedWindow>("AchievedWindow");
            prefab.gameObject.SetActive(false);
            var controller = new GameObject("MissionAchievementController").AddComponent<MissionAchievementController>();
            MenuScene.Set(controller, "_screenModalCanvasTransform", canvas.transform);
            MenuScene.Set(controller, "_achievementWindowPrefab", prefab.gameObject);
            controller.Initialize();
            bool finished = false;
            controller.StartProcess().Subscribe(_ => finished = true);
            EngineLoop.RunUntil(() => canvas.GetComponentsInChildren<AchievedWindow>().Any(w => w.gameObject.activeSelf), 60);

            // A card reward comes one card at a time: two Bolts, each marked new (the player held none before).
            var window = canvas.GetComponentsInChildren<AchievedWindow>().Single(w => w.gameObject.activeSelf);
            Assert.Equal(Mana.Model.Reward.RewardType.Card, window.CurrentReward.Type);
            Assert.Equal(new[] { Mana.Tests.Battle.BattleMasterData.Bolt }, window.NewCardIdList);
            window.OnClickScreen();
            window.OnClickScreen();
            EngineLoop.RunFrames(10);
            Assert.True(finished);

            ServerSession.LoadPlayerData();
            Assert.Equal(2, new UserCardPossessionRepository().CreateByCardId(Mana.Tests.Battle.BattleMasterData.Bolt).Num);
        }

        [Fact]
        public void GemPrize_ClaimedBefore_IsRefusedByTheAchievementCheck()
        {
            MenuScene.NewPlayer();
            var achievements = GameSingleton<AchievementManager>.Instance;
            ServerSession.Wait(achievements.InitializeAllAchievementListAsObservable());
            var tx = new StorableClaimAchievementTransaction();
            achievements.GiveGemReward(new[] { uint.Parse(MenuScene.GemPrizeKey) }, tx);
            ServerSession.Wait(tx.Commit());

            // The same prize again: the manager knows it is received and refuses before anything is registered.
            var again = new StorableClaimAchievementTransaction();
            Assert.ThrowsAny<System.Exception>(() => achievements.GiveGemReward(new[] { uint.Parse(MenuScene.GemPrizeKey) }, again));
            Assert.Empty(again.AchievementKeys);
            Assert.Equal(MenuScene.GemPrizeCount, SakashoServer.Balances[100]);
        }
    }
}

namespace Mana.Tests.Menu
{
    using Mana.GameComponent.Gacha.UI;
    using Mana.Tests.Deck;

    /// <summary>The mission list screen as the main menu opens it (MissionController over its content container).</summary>
    public class MissionListTests
    {
        private static List<uint> ShownMissionIds(MissionController controller)
        {
            var content = MenuScene.Get<MissionContentContainer>(controller, "_missionSceneContentContainer");
            var parent = MenuScene.Get<Transform>(content, "_missionScrollParent");
            return parent.GetComponentsInChildren<MissionListContainer>(true)
                .Where(row => row.gameObject.activeSelf)
                .Select(row => row.UserMissionModel.MissionID).OrderBy(id => id).ToList();
        }

        [Fact]
        public void MissionList_ShowsTheChallengeableMissions_ThenTheClearedOnes_AndBackCloses()
        {
            MenuScene.NewPlayer();
            var missions = GameSingleton<MissionManager>.Instance;
            missions.CheckAndProgress(MissionConditionType.ContinuousWinNum, new ContinuousWinNumMissionParameter(BattleType.RankBattle, 3));
            ServerSession.Wait(GameSingleton<AchievementManager>.Instance.InitializeAllAchievementListAsObservable());

            var wiring = new SceneWiring()
                .Prefab("MissionContentContainer._missionListPrefab", typeof(MissionListContainer))
                .Override("MissionListContainer._thumbnailFrameSprites", _ => new[] { Resources.Load<Sprite>("Mission/FrameTappable"), Resources.Load<Sprite>("Mission/Frame") })
                .Sibling("TextLocalization", typeof(UnityEngine.UI.Text))
                .Sibling("PatternButton", typeof(Mana.GameComponent.Common.UI.UGUICustom.UIGameButton));
            // The three tabs (limited, daily, main) and their labels, as the scene file lists them.
            wiring.Override("MissionContentContainer._missionTabList", _ => Enumerable.Range(0, 3).Select(i =>
            {
                var tab = (MissionTab)wiring.Wire(SceneWiring.NewObject("Tab" + i), typeof(MissionTab));
                MenuScene.Set(tab, "_index", i);
                return tab;
            }).ToList());
            wiring.Override("MissionContentContainer._missionTabTextList", _ => Enumerable.Range(0, 3)
                .Select(i => (Mana.GameComponent.Common.UI.UGUICustom.TextLocalization)wiring.Wire(SceneWiring.NewObject("TabText" + i), typeof(Mana.GameComponent.Common.UI.UGUICustom.TextLocalization)))
                .ToList());
            var controller = wiring.Build<MissionController>("MissionController");
            var modalWindows = wiring.Build<Mana.GameComponent.Common.UI.Modal.ModalWindowManager>("ModalWindowManager");
            modalWindows.Initialize();
            bool back = false;
            controller.Initialize(() => back = true, modalWindows);

            // The main missions' tab: the ones still to play, the win streak's child and the gem mission (the cleared
            // win streak is no longer one to challenge).
            controller.BuildPage(MissionController.TAB_RIGHT);
            EngineLoop.RunUntil(() => ShownMissionIds(controller).Count == 3, 60);
            Assert.Equal(new[] { MenuScene.WinChildMissionId, MenuScene.GemMissionId, MenuScene.CardMissionId }, ShownMissionIds(controller));

            // The cleared ones only.
            controller.OnChangeTabButton();
            EngineLoop.RunUntil(() => ShownMissionIds(controller).Count == 1, 60);
            Assert.Equal(new[] { MenuScene.WinStreakMissionId }, ShownMissionIds(controller));

            controller.OnClickBackButton();
            EngineLoop.RunUntil(() => ShownMissionIds(controller).Count == 0, 60);
            Assert.True(back);
            Assert.Empty(ShownMissionIds(controller));
        }
    }

    /// <summary>After a battle: the notice of the missions that moved, and the list behind it (MissionProgressModalController).</summary>
    public class MissionProgressTests
    {
        [Fact]
        public void AfterABattle_TheNoticeShowsTheMissionThatMoved_AndItsListOpensOnTap()
        {
            MenuScene.NewPlayer();
            var missions = GameSingleton<MissionManager>.Instance;
            var controllerWiring = new SceneWiring()
                .Prefab("MissionProgressListModalWindow._missionContentContainerPrefab", typeof(MissionListContainer))
                .Override("MissionListContainer._thumbnailFrameSprites", _ => new[] { Resources.Load<Sprite>("Mission/FrameTappable"), Resources.Load<Sprite>("Mission/Frame") })
                .Sibling("MissionListContainer", typeof(Mana.GameComponent.Common.UI.MissionProgress.MissionProgressNoticeModalWindow))
                .Sibling("TextLocalization", typeof(UnityEngine.UI.Text))
                .Sibling("PatternButton", typeof(Mana.GameComponent.Common.UI.UGUICustom.UIGameButton));
            var controller = controllerWiring.Build<Mana.GameComponent.Common.Controller.MissionProgressModalController>("MissionProgressModalController");
            controller.Initialize();

            // A battle with nothing for the missions: no notice.
            controller.ShowMissionProgressIfNeeded();
            EngineLoop.RunFrames(5);
            var notice = MenuScene.Get<MissionListContainer>(controller, "_noticeModalWindow");
            Assert.Null(notice.UserMissionModel);

            // A rank battle won, the second in a row: the win streak mission moves (2 of 3) and its notice shows.
            missions.ClearProgressedModel();
            missions.CheckAndProgress(MissionConditionType.ContinuousWinNum, new ContinuousWinNumMissionParameter(BattleType.RankBattle, 2));
            controller.ShowMissionProgressIfNeeded();
            EngineLoop.RunFrames(5);
            Assert.Equal(MenuScene.WinStreakMissionId, notice.UserMissionModel.MissionID);
            Assert.Equal(2, notice.UserMissionModel.CurrentNum);
            var noticeWindow = notice.GetComponent<Mana.GameComponent.Common.UI.MissionProgress.MissionProgressNoticeModalWindow>();
            Assert.True(noticeWindow.IsOpen);

            // A tap on the notice opens the list of the missions that moved.
            noticeWindow.OnTapNoticeModalWindow();
            EngineLoop.RunFrames(5);
            var list = MenuScene.Get<Mana.GameComponent.Common.UI.MissionProgress.MissionProgressListModalWindow>(controller, "_listModalWindow");
            var rows = list.GetComponentsInChildren<MissionListContainer>(true).Select(row => row.UserMissionModel.MissionID).ToList();
            Assert.Equal(new[] { MenuScene.WinStreakMissionId }, rows);
        }
    }
}
