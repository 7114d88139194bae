using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.ManaDebug.DebugMenu;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.Tutorial;
using Mana.Model.Mission;
using Mana.Model.PlayerData;
using Mana.Scene.Mission.Manager;
using Mana.GameComponent.Achivement.UI;
using Mana.Start;
using Mana.Tests.Debug;
using Mana.Tests.Services;
using UnityEngine;
using Xunit;

namespace Mana.Tests.Menu
{
    /// <summary>The main menu's debug menu (MenuSceneDebug), as the start puts it on the scene with --debug-menu: its mission items.</summary>
    public class MenuDebugMenuTests : System.IDisposable
    {
        public MenuDebugMenuTests()
        {
            MainMenuSceneTests.NewDevice();
        }

        public void Dispose()
        {
            Program.DebugMenu = false;
            MainMenuSceneTests.LeaveScene();
        }

        private static UserMissionModel Mission(uint missionId)
        {
            return GameSingleton<MissionManager>.Instance.UserMissionCollection.Entities.SingleOrDefault(m => m.MissionID == missionId);
        }

        [Fact]
        public void MainMenuDebugMenu_CompletesAMission_ItsRewardIsClaimed_AnUnknownIdOrACompletedOneChangesNothing_AResetOpensItAgain()
        {
            MenuScene.NewPlayer();
            MainMenuSceneTests.LoadMenuMasters();
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            Program.DebugMenu = true;
            var scene = MainMenuSceneTests.Land();
            var menu = scene.transform.root.GetComponent<MenuSceneDebug>();
            Assert.NotNull(menu);
            Assert.Contains("(ID)Complete", DebugMenuTaps.Buttons(menu));

            // An id no mission has changes nothing and sends nothing.
            DebugMenuTaps.Tap(menu, "(ID)Complete", "999");
            Assert.Equal(0, SakashoServer.PendingAnswers);

            // The win streak mission completed: saved on the server, its reward window shown at once; the tap claims
            // the dust into the profile.
            DebugMenuTaps.Tap(menu, "(ID)Complete", MenuScene.WinStreakMissionId.ToString());
            EngineLoop.RunFrames(30);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
            var window = scene.transform.root.GetComponentsInChildren<AchievedWindow>().Single(w => w.gameObject.activeSelf);
            Assert.Equal(Mana.Model.Reward.RewardType.Dust, window.CurrentReward.Type);
            window.OnClickScreen();
            EngineLoop.RunFrames(30);
            ServerSession.LoadPlayerData();
            Mana.Tests.Services.ServicesMasterData.InitializeMissions();
            Assert.Equal(MissionStatus.ReceivedRewards, Mission(MenuScene.WinStreakMissionId).MissionStatus);
            Assert.Equal(MenuScene.WinStreakDust, new Mana.Repository.PlayerData.UserProfileRepository().CreateSingleOrDefault().DustNum);

            // Completed again: a cleared mission is left as it is, nothing is sent.
            DebugMenuTaps.Tap(menu, "(ID)Complete", MenuScene.WinStreakMissionId.ToString());
            Assert.Equal(0, SakashoServer.PendingAnswers);

            // Reset: the cleared mission is open again on the server, at 0; completed again, its reward window shows.
            DebugMenuTaps.Tap(menu, "(ID)Reset", MenuScene.WinStreakMissionId.ToString());
            EngineLoop.RunFrames(30);
            ServerSession.LoadPlayerData();
            Mana.Tests.Services.ServicesMasterData.InitializeMissions();
            Assert.Equal(MissionStatus.Unlocked, Mission(MenuScene.WinStreakMissionId).MissionStatus);
            Assert.Equal(0, Mission(MenuScene.WinStreakMissionId).CurrentNum);
            DebugMenuTaps.Tap(menu, "(ID)Complete", MenuScene.WinStreakMissionId.ToString());
            EngineLoop.RunFrames(30);
            Assert.Single(scene.transform.root.GetComponentsInChildren<AchievedWindow>(), w => w.gameObject.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
