using System;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Battle.UI.Result;
using Mana.Repository.PlayerData;
using Mana.Tests.Services;
using UnityEngine;
using Xunit;
using Mana.Model.Deck;
using Mana.Model.Story;
using Mana.Tests.Deck;

namespace Mana.Tests.BattleScene
{
    /// <summary>
    /// A story (CPU) battle as the story scene hands its battle stage to the switch, the battle scene built from that
    /// parameter, played on the screen's handlers to its result, the result modal and the first clear's rewards tapped
    /// through and the stage clear saved on the server; an event battle from the colosseum played to its result modal.
    /// </summary>
    [Collection("Battle")]
    public class BattleResultTests
    {
        [Fact]
        public void StoryBattle_FromTheStoryStage_PlayedToItsResult_StageClearAndRewardSaved()
        {
            var param = StorySceneTests.SelectBattleStage(new UserDeck(1, "mine", DeckMasterData.Alliance, DeckMasterData.Guardian,
                Enumerable.Repeat(DeckMasterData.Soldier, 3).ToList(), "2026/12/01 00:00:00"));
            Assert.True(param != null, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            SakashoServer.Now = new DateTime(2026, 1, 1, 3, 0, 0, DateTimeKind.Utc);
            var scene = BattleScene.Switch(param);
            var taps = new List<string>();
            StoryBattleResultModal storyModal = null;
            EngineLoop.AfterUpdate += () =>
            {
                string tap = scene.PlayerTap();
                if (tap != null)
                {
                    taps.Add(tap);
                }
                // The result modal's screen tap, once it is open.
                var modal = UnityEngine.Object.FindObjectOfType<BattleResultModal>();
                if (modal != null && modal.IsOpen && storyModal == null)
                {
                    modal.OnScreenClick();
                }
                storyModal = storyModal ?? UnityEngine.Object.FindObjectOfType<StoryBattleResultModal>();
            };

            EngineLoop.RunUntil(() => storyModal != null && storyModal.IsOpen, 8000);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal("result", scene.StateName);
            Assert.Contains("drop", taps);
            Assert.Contains("attack", taps);
            Assert.Contains("guardian power", taps);
            Assert.True(scene.BattleInfo.OpponentUser.IsDead());
            Assert.NotNull(storyModal);
            // The first clear's rewards, a tap each: the stage's dust, then its info on a description page; then the result goes on.
            var rewards = UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Achivement.UI.AchievedWindow>();
            Assert.Equal(Mana.Model.Reward.RewardType.Dust, rewards.CurrentReward.Type);
            rewards.OnClickScreen();
            var page = UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Common.UI.Modal.AchievedDescriptionWindow>();
            Assert.Equal(StorySceneTests.BattleStageInfoTitle, Mana.Tests.Menu.MenuScene.Get<UnityEngine.UI.Text>(page, "_titleText").text);
            page.ClickNextButton();
            EngineLoop.RunFrames(5);
            Assert.True(rewards.IsFinished);
            Assert.True(Mana.Tests.Menu.MenuScene.Get<Mana.Library.Animation.AnimatorHandler>(storyModal, "_winConfirmAreaHandler").gameObject.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
            // Saved on the server: a later start of the game reads the stage cleared, its first-clear dust and the battle's time.
            ServerSession.LoadPlayerData();
            Assert.Equal(StoryProgress.Cleared, new UserStoryProgressRepository().CreateByTarget(StorySceneTests.BattleStage, StoryTargetType.Stage).Progress);
            var profile = new UserProfileRepository().CreateSingleOrDefault();
            Assert.Equal(StorySceneTests.BattleStageDust, profile.DustNum);
            Assert.False(string.IsNullOrEmpty(profile.LastBattleDateTime));
            // The server's clock after the battle is the server's own: a time set goes on from there.
            var later = new DateTime(2027, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            SakashoServer.Now = later;
            EngineLoop.RunFrames(1);
            Assert.InRange(SakashoServer.Now, later, later.AddSeconds(1));
        }

        [Fact]
        public void EventBattle_ThePlaceChangedOnTheRanking_TheConfirmShowsOnceTheNumberHasCountedToTheNewPlace()
        {
            // A normal event; the player was 12th on its ranking before this battle, and is the only one on it (1st after).
            Mana.Tests.Arena.ColosseumSceneTests.NewPlayer(new Mana.Dao.MasterData.EventMatchMaster(new System.Collections.ArrayList
            {
                MasterRows.Row(("ID", (long)Mana.Tests.Arena.ColosseumScreenTests.EventId), ("EventMatchType", (long)Mana.Model.EventMatch.EventMatchType.NORMAL),
                    ("EventName", "Cup"), ("BattleBGID", 1L)),
            }));
            var now = new DateTime(2026, 12, 13, 10, 0, 0);
            var service = new Mana.Service.Colosseum.EventMatchService();
            var userEventMatch = service.CreateUserEventMatchModel(now, new Mana.Service.Colosseum.RankMatchService().CurrentUserRankMatch(now));
            userEventMatch.UpdateFinalRankOrder(12);
            var tx = new MIDEFEN.Repository.StorableDaoTransaction();
            service.Store(userEventMatch, tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            var root = Mana.Tests.Arena.ArenaScene.Enter(Mana.GameComponent.Common.Scenes.Colosseum, new Mana.GameComponent.Colosseum.Controller.ColosseumSceneParam());
            root.GetComponentInChildren<Mana.GameComponent.Colosseum.UI.Main.ColosseumMainContainer>(true).OnEventMatchClicked();
            EngineLoop.RunFrames(10);
            var scene = BattleScene.Switch(Mana.Tests.Arena.ColosseumSceneTests.ChooseDeckAndMatch(root, 1));

            var result = scene.PlayToResult<EventMatchBattleResultModal>();
            var confirm = Mana.Tests.Menu.MenuScene.Get<GameObject>(result, "_confirmArea");
            EngineLoop.RunUntil(() => confirm.activeSelf, 300);

            Assert.True(confirm.activeSelf && EngineLoop.Exceptions.Count == 0, Mana.Tests.Arena.ArenaScene.Errors());
            var rankingNum = Mana.Tests.Menu.MenuScene.Get<RankingNumContainer>(result, "_rankingNumContainer");
            Assert.Equal("1", Mana.Tests.Menu.MenuScene.Get<Mana.GameComponent.Common.UI.CountDownText>(rankingNum, "_rankingNumText").GetNumText().text);
            Mana.Tests.Arena.ArenaScene.Leave();
        }
    }
}
