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
using Mana.GameComponent.Gacha.UI;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.Tutorial;
using Xunit;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// Missions and achievements: progress after a battle as the battle result records it, and the rewards claimed
    /// through the main menu's MissionAchievementController, with its reward windows.
    /// </summary>
    public class MissionTests : System.IDisposable
    {
        public MissionTests()
        {
            MainMenuSceneTests.NewDevice();
        }

        public void Dispose()
        {
            MainMenuSceneTests.LeaveScene();
        }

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
        public void Landing_ClaimsTheMissionsClearedByPlay_AWindowPerReward_IntoTheProfile_AndTheListShowsThemCleared()
        {
            MenuScene.NewPlayer();
            MainMenuSceneTests.LoadMenuMasters();
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            // Played since the last landing: a third rank battle won in a row, a deck saved, a card sold; a story
            // battle's streak does not count for the rank battle mission.
            var missions = GameSingleton<MissionManager>.Instance;
            Assert.False(missions.CheckAndProgress(MissionConditionType.ContinuousWinNum, new ContinuousWinNumMissionParameter(BattleType.StoryBattle, 3)));
            missions.CheckAndProgress(MissionConditionType.ContinuousWinNum, new ContinuousWinNumMissionParameter(BattleType.RankBattle, 3));
            missions.CheckAndProgress(MissionConditionType.DeckSave, new DeckSaveMissionParameter(null));
            missions.CheckAndProgress(MissionConditionType.SellCard, new SellCardMissionParameter());
            var tx = new StorableDaoTransaction();
            missions.Save(tx);
            ServerSession.Wait(tx.Commit());

            // The landing reads the achievements' prizes from the server and shows a window per reward, one after
            // the other: the dust, the gem prize, the two cards one at a time (each new to the player).
            var scene = MainMenuSceneTests.Land();
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
            var shown = new List<string>();
            uint[] newCards = null;
            for (int i = 0; i < 8 && MainMenuSceneTests.State(scene) != "Default"; i++)
            {
                var window = scene.transform.root.GetComponentsInChildren<AchievedWindow>().Single(w => w.gameObject.activeSelf && !w.IsFinished);
                shown.Add(window.CurrentReward.Type.ToString());
                newCards = window.NewCardIdList.ToArray();
                window.OnClickScreen();
                EngineLoop.RunFrames(20);
            }
            Assert.Equal("Default", MainMenuSceneTests.State(scene));
            Assert.Equal(new[] { "Card", "Card", "Dust", "Gem" }, shown.OrderBy(s => s));
            Assert.Equal(new[] { Mana.Tests.Battle.BattleMasterData.Bolt }, newCards);

            // Saved on the server with the claim: the dust, the prize's gems, the cards, the missions received.
            ServerSession.LoadPlayerData();
            ServicesMasterData.InitializeMissions();
            Assert.Equal(MenuScene.WinStreakDust, new UserProfileService().GetUserProfileModel().DustNum);
            Assert.Equal(MenuScene.GemPrizeCount, SakashoServer.Balances[100]);
            Assert.Equal(2, new UserCardPossessionRepository().CreateByCardId(Mana.Tests.Battle.BattleMasterData.Bolt).Num);
            Assert.All(new[] { MenuScene.WinStreakMissionId, MenuScene.GemMissionId, MenuScene.CardMissionId },
                id => Assert.Equal(MissionStatus.ReceivedRewards, Mission(id).MissionStatus));

            // The mission button opens the list; on the main tab the win streak's child is left to play, the
            // cleared ones are under the cleared button; back closes it.
            var transition = MenuScene.Get<MainMenuTransitionController>(scene, "_transitionController");
            var controller = MenuScene.Get<MissionController>(transition, "_missionController");
            var content = MenuScene.Get<MissionContentContainer>(controller, "_missionSceneContentContainer");
            transition.OnClickMissionButton();
            MenuScene.Get<List<MissionTab>>(content, "_missionTabList")[MissionController.TAB_RIGHT].OnTabClick();
            EngineLoop.RunFrames(10);
            Assert.Equal(new[] { MenuScene.WinChildMissionId }, ShownMissionIds(content));
            // No daily or limited missions: their badges hide, the page stays open.
            Assert.True(content.gameObject.activeInHierarchy);
            controller.OnChangeTabButton();
            EngineLoop.RunFrames(10);
            Assert.Equal(new[] { MenuScene.WinStreakMissionId, MenuScene.GemMissionId, MenuScene.CardMissionId }, ShownMissionIds(content));
            // The card mission's reward tapped: the card's window.
            controller.OnClickedItem(MenuScene.Get<Transform>(content, "_missionScrollParent").GetComponentsInChildren<MissionListContainer>(true)
                .Single(row => row.gameObject.activeSelf && row.UserMissionModel.MissionID == MenuScene.CardMissionId).UserMissionModel);
            EngineLoop.RunFrames(10);
            Assert.True(scene.transform.root.GetComponentInChildren<Mana.GameComponent.Common.UI.Modal.CommonCardDetailModalWindow>().IsOpen);
            content.CloseModalWindow();
            EngineLoop.RunFrames(10);
            controller.OnClickBackButton();
            EngineLoop.RunFrames(10);
            Assert.Empty(ShownMissionIds(content));
            Assert.True(MenuScene.Get<Canvas>(transition, "_frontCanvas").enabled);
            Assert.Empty(EngineLoop.Exceptions);
        }

        private static List<uint> ShownMissionIds(MissionContentContainer content)
        {
            return MenuScene.Get<Transform>(content, "_missionScrollParent").GetComponentsInChildren<MissionListContainer>(true)
                .Where(row => row.gameObject.activeSelf)
                .Select(row => row.UserMissionModel.MissionID).OrderBy(id => id).ToList();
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
    using Mana.Tests.Battle;

    /// <summary>After a battle: the notice of the missions that moved, and the list behind it (MissionProgressModalController).</summary>
    public class MissionProgressTests
    {
        [Fact]
        public void AfterABattle_TheNoticeShowsTheMissionThatMoved_AndItsListOpensOnTap()
        {
            // A battle of the new player (MenuScene.NewPlayer's missions), the scene built by the switch into it; its UI
            // initializes the controller as the battle's init state begins.
            var deck = Enumerable.Repeat(new[] { BattleMasterData.Soldier, BattleMasterData.Giant, BattleMasterData.Bolt }, 6).SelectMany(cards => cards).ToArray();
            var scene = Mana.Tests.BattleScene.BattleScene.Start(deck, deck, selfLife: 20, cpuLife: 20);
            EngineLoop.RunUntil(() => scene.StateName != null, 100);
            Assert.Equal("init", scene.StateName);
            var missions = GameSingleton<MissionManager>.Instance;
            var controller = scene.UI.GetMissionProgressModalController();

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
