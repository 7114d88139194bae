using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Battle.UI.ToolGuide;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.Battle;
using UnityEngine;
using Xunit;
using static Mana.Tests.Battle.BattleMasterData;

namespace Mana.Tests.BattleScene
{
    /// <summary>
    /// A CPU battle played from its scene: BattleRoot starts the battle states, the CPU mode plays the opponent and the
    /// player acts through the scene controller as the buttons do (its guardian power tapped first, and the guide's
    /// description for the skill detail), until the rules engine ends the battle.
    /// </summary>
    [Collection("Battle")]
    public class BattleSceneTests
    {
        [Fact]
        public void CpuBattle_FromBattleRoot_RunsTheTurnsToTheResultTheEngineComputed()
        {
            var scene = BattleScene.Start(
                Enumerable.Repeat(new[] { Soldier, Giant, Bolt }, 6).SelectMany(cards => cards).ToArray(),
                Enumerable.Repeat(new[] { Soldier, Soldier, Giant }, 6).SelectMany(cards => cards).ToArray(),
                selfLife: 20, cpuLife: 3);
            var states = new List<string>();
            uint actedTurn = 0;
            SkillDetailModalWindow skillDetail = null;
            string guideTitles = null, shownCounts = null;
            EngineLoop.AfterUpdate += () =>
            {
                var info = scene.BattleInfo;
                if (scene.StateName == null || info == null || info.SelfUser == null)
                {
                    return;
                }
                if (states.Count == 0 || states[states.Count - 1] != scene.StateName)
                {
                    states.Add(scene.StateName);
                }
                // The player's turn: the guardian power on the CPU's guardian when it can be paid, then turn end.
                if (scene.StateName == "main" && info.IsSelfTurn() && actedTurn != info.Turn && scene.SceneController.ViewCommandCount() == 0)
                {
                    if (actedTurn == 0)
                    {
                        // First the guardian power tapped, and its guide's description: the skill detail opens.
                        var power = scene.UI.GetGuardianPowerController().GetGuardianPowerByUserId(info.SelfUser.UserId);
                        power.TouchHandler.OnPointerDown(null);
                        power.TouchHandler.OnPointerClick(null);
                        Mana.Tests.Menu.MenuScene.Get<ToolGuideView>(scene.UI.GetToolGuideController(), "_guardianPowerToolGuideView").OnDescriptionAreaClicked();
                        skillDetail = Mana.Tests.Menu.MenuScene.Get<SkillDetailModalWindow>(scene.UI.GetToolGuideController(), "_skillDetailModalWindow");
                        // The player's deck and the CPU's hand held down: their guides' titles count their cards.
                        var guide = scene.UI.GetToolGuideController();
                        Mana.Tests.Menu.MenuScene.Get<Mana.GameComponent.Battle.UI.Deck.DeckContainer>(guide, "_selfDeckContainer").OnBeginLongPress();
                        Mana.Tests.Menu.MenuScene.Get<Mana.GameComponent.Battle.UI.Hand.HandGridContainer>(guide, "_opponentHandGridContainer").OnBeginLongPress();
                        guideTitles = string.Join("/", new[] { "_deckToolGuideView", "_opponentHandCardToolGuideView" }
                            .Select(view => Mana.Tests.Menu.MenuScene.Get<UnityEngine.UI.Text>(Mana.Tests.Menu.MenuScene.Get<ToolGuideView>(guide, view), "_titleText").text));
                        shownCounts = "デッキ（残り" + info.SelfUser.RemainingCardNumInLibrary() + "枚）/手札（" + info.OpponentUser.CardInfoListInHand.Count + "枚）";
                    }
                    actedTurn = info.Turn;
                    scene.SceneController.UseGuardianPower(info.SelfUser.UserId, new BattleTargetInfo(info.SelfUser.UserId, info.OpponentUser.UserId));
                    scene.SceneController.TurnEnd(info.SelfUser.UserId, false);
                }
            };

            EngineLoop.RunUntil(() => scene.StateName == "result", 6000);

            var battleInfo = scene.BattleInfo;
            Assert.Empty(EngineLoop.Exceptions);
            Assert.NotNull(skillDetail);
            Assert.Equal(shownCounts, guideTitles);
            Assert.Equal("result", scene.StateName);
            Assert.Equal(new[] { "init", "waiting", "opening", "waiting", "deployingGuardians", "waiting", "giveOpeningHand", "waiting", "dueling", "waiting", "beginning" },
                states.Take(11).ToArray());
            Assert.Contains("ending", states);
            // The rules engine decided it: the CPU's guardian is dead after the player's guardian power turns, the
            // player's is not, and the turns alternated between the two (the CPU played its turns in between).
            Assert.True(battleInfo.IsGameOver);
            Assert.True(battleInfo.OpponentUser.IsDead());
            Assert.False(battleInfo.SelfUser.IsDead());
            Assert.True(battleInfo.Turn >= 5);
            // The CPU put units on its field and they attacked the player's guardian.
            Assert.NotEmpty(battleInfo.OpponentUser.GetCreatureUserCards());
            Assert.True(battleInfo.SelfUser.GetCurrentLife() < 20);
        }

        [Fact]
        public void CpuBattle_WithAWinningAttack_TheCpuMakesIt()
        {
            // The player, at 4 life, keeps its hand and passes its turns on the turn end button; the CPU's three Soldiers can attack on its third turn
            // (after its bonus card and one attack), any of them for the win while another attack remains.
            var scene = BattleScene.Start(Enumerable.Repeat(Soldier, 9).ToArray(), Enumerable.Repeat(Soldier, 9).ToArray(), selfLife: 4, cpuLife: 20);
            EngineLoop.AfterUpdate += () =>
            {
                if (scene.StateName == "giveOpeningHand")
                {
                    scene.PlayerTap();
                }
                else if (scene.StateName == "main" && scene.BattleInfo.IsSelfTurn() && scene.SceneController.ViewCommandCount() == 0)
                {
                    scene.Root.GetComponentInChildren<Mana.GameComponent.Battle.UI.TurnEnd.TurnEndContainer>(true).ClickTurnEndButton();
                }
            };

            EngineLoop.RunUntil(() => scene.StateName == "result", 4000);

            var battleInfo = scene.BattleInfo;
            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal("result", scene.StateName);
            Assert.True(battleInfo.SelfUser.IsDead());
            Assert.False(battleInfo.OpponentUser.IsDead());
            Assert.True(battleInfo.SelfUser.IsRemainingCardInLibrary());
            Assert.True(battleInfo.Turn <= 6);
        }

        [Fact]
        public void CpuBattle_TheCpuCastsItsBonusSpell_ItsAutoGuideShowsTheCardsArt()
        {
            // The CPU attacks second and casts the bonus spell it gets; the skill's guide shows the art of that card (not a
            // game guide image of the card's image id).
            var scene = BattleScene.Start(Enumerable.Repeat(Soldier, 20).ToArray(), Enumerable.Repeat(Soldier, 20).ToArray(), selfLife: 20, cpuLife: 20);
            var window = Mana.Tests.Menu.MenuScene.Get<Mana.GameComponent.Battle.UI.AutoGuide.AutoGuideWindow>(scene.UI.GetNotificationController(), "_autoGuideWindow");
            EngineLoop.AfterUpdate += () => scene.PlayerTap();

            EngineLoop.RunUntil(() => window.IsOpened || scene.StateName == "result", 6000);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.True(window.IsOpened);
            Assert.Equal(Mana.Model.Card.CardInfo.Create(BattleScene.BonusCardId).ImageId + ".png",
                Mana.Tests.Menu.MenuScene.Get<UnityEngine.UI.RawImage>(window, "_guideImage").texture.name);
        }

        [Fact]
        public void CpuBattle_BattleLogOpenedEachTurn_ShowsTheQueuedLogsOnly()
        {
            // Both sides play Soldiers for many turns, so the log queue fills up and drops its oldest logs; the player opens the
            // log on its button and closes it on each of its turns.
            var scene = BattleScene.Start(Enumerable.Repeat(Soldier, 30).ToArray(), Enumerable.Repeat(Soldier, 30).ToArray(), selfLife: 60, cpuLife: 60);
            var logController = scene.UI.GetBattleLogController();
            var logContainer = Mana.Tests.Menu.MenuScene.Get<Mana.GameComponent.Battle.BattleLog.BattleLogContainer>(logController, "_battleLogContainer");
            Queue<Mana.Model.Battle.BattleLog.BattleLogData> queue = null;
            uint openedTurn = 0;
            var shownNotQueued = new List<string>();
            EngineLoop.AfterUpdate += () =>
            {
                var info = scene.BattleInfo;
                if (scene.StateName == "main" && info.IsSelfTurn() && openedTurn != info.Turn && scene.SceneController.ViewCommandCount() == 0)
                {
                    openedTurn = info.Turn;
                    queue = Mana.Tests.Menu.MenuScene.Get<Queue<Mana.Model.Battle.BattleLog.BattleLogData>>(logController, "_battleLogDataQueue");
                    logContainer.OnClickBattleLogButton();
                    var shown = scene.Root.GetComponentsInChildren<Mana.GameComponent.Battle.BattleLog.LogListItem>(true).Where(item => item.gameObject.activeSelf);
                    shownNotQueued.AddRange(shown.Where(item => !queue.Contains(item.BattleLogData)).Select(item => "turn " + info.Turn));
                    logContainer.Hide();
                }
                scene.PlayerTap();
            };

            EngineLoop.RunUntil(() => scene.StateName == "result" || openedTurn >= 24, 20000);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.True(openedTurn >= 24 && queue.Count == 20);
            Assert.Empty(shownNotQueued);
        }

        [Fact]
        public void CpuBattle_LogOpenWhileTheCpuUsesItsGuardianPower_TheBackKeyClosesTheLog()
        {
            // On its turn 3 the player reads the CPU's guardian power (tapped, and tapped again to close its guide); on the
            // CPU's turn 4 it opens the battle log, the CPU (two mana, a deck of Giants) uses its power, and the player
            // presses the back key: the log closes and the menu stays shut.
            var scene = BattleScene.Start(Enumerable.Repeat(Soldier, 20).ToArray(), Enumerable.Repeat(Giant, 20).ToArray(), selfLife: 20, cpuLife: 20);
            var logContainer = Mana.Tests.Menu.MenuScene.Get<Mana.GameComponent.Battle.BattleLog.BattleLogContainer>(scene.UI.GetBattleLogController(), "_battleLogContainer");
            var menu = scene.Root.GetComponentInChildren<Mana.GameComponent.Battle.UI.Menu.MenuModalWindow>(true);
            bool read = false, logOpened = false, pressed = false, logShown = false;
            EngineLoop.AfterUpdate += () =>
            {
                var info = scene.BattleInfo;
                Input.KeysUp.Clear();
                if (info == null || info.SelfUser == null || pressed)
                {
                    return;
                }
                var cpuPower = scene.UI.GetGuardianPowerController().GetGuardianPowerByUserId(info.OpponentUser.UserId);
                if (!read && scene.StateName == "main" && info.IsSelfTurn() && info.Turn == 3 && scene.SceneController.ViewCommandCount() == 0)
                {
                    read = true;
                    cpuPower.TouchHandler.OnPointerDown(null);
                    cpuPower.TouchHandler.OnPointerClick(null);
                    cpuPower.TouchHandler.OnPointerDown(null);
                    cpuPower.TouchHandler.OnPointerClick(null);
                }
                else if (read && !logOpened && info.Turn == 4 && cpuPower.IsUsable)
                {
                    logOpened = true;
                    logContainer.OnClickBattleLogButton();
                }
                else if (logOpened && info.Turn == 4 && !cpuPower.IsUsable)
                {
                    pressed = true;
                    logShown = logContainer.gameObject.activeSelf;
                    Input.KeysUp.Add(KeyCode.Escape);
                }
                if (!logOpened)
                {
                    scene.PlayerTap();
                }
            };

            EngineLoop.RunUntil(() => pressed || scene.StateName == "result", 4000);
            EngineLoop.RunFrames(60);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.True(logShown);
            Assert.False(logContainer.gameObject.activeSelf);
            Assert.False(menu.IsOpen);
        }
    }
}
