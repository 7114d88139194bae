using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Arena.Controller.ViewController;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Arena.UI.GuardianSelect;
using Mana.GameComponent.Arena.UI.Landing;
using Mana.GameComponent.Arena.UI.Modal;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Gacha.UI.Modal;
using Mana.Dao.MasterData;
using Mana.GameComponent.Common.UI.Matching;
using Mana.Model.Arena;
using Mana.Model.Reward;
using Mana.GameComponent.Arena.UI.RewardEffect;
using Mana.GameComponent.Battle.UI.Result;
using Mana.Repository.PlayerData;
using System.Collections;
using static Mana.Tests.MasterRows;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Mana.Tests.Arena
{
    /// <summary>
    /// The arena scene as the main menu's switch reaches it, built by the start, over the server stand-in: the
    /// player taps the handlers the screens' buttons call.
    /// </summary>
    public class ArenaSceneTests : System.IDisposable
    {
        public void Dispose()
        {
            ArenaScene.Leave();
        }

        /// <summary>A new player with this many arena chips and no gems, the arena's master data; the realtime server with no rooms.</summary>
        private static void NewPlayer(int chips)
        {
            PlayerServiceTests.NewInitializedPlayer();
            PhotonServer.Reset();
            ArenaMasterData.Load();
            ArenaScene.LoadSceneMasters();
            var tx = new StorableDaoTransaction();
            new Mana.Service.UserProfileService().GiveArenaChip(chips, tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
        }

        private static int ArenaChips()
        {
            return new Mana.Service.UserProfileService().CreateCurrentUserProfile().UserProfileModel.ArenaChipNum;
        }

        /// <summary>A tap on the button as the event system delivers it (a button that is off ignores it).</summary>
        private static void Tap(PatternButton button)
        {
            button.GetComponent<UIGameButton>().OnPointerClick(new PointerEventData(EventSystem.current));
            EngineLoop.RunFrames(2);
        }

        /// <summary>The player enters with chips (the lobby's chip entry, Yes on its confirm) and the hero choice stands.</summary>
        private static GameObject EnterWithChips()
        {
            var root = ArenaScene.Enter(Scenes.Arena);
            root.GetComponentInChildren<ArenaLandingCloseContainer>().OnEnterByArenaChipButtonClicked();
            root.GetComponentInChildren<ArenaEnterConfirmModalWindow>().OnYesClicked();
            var heroChoice = root.GetComponentInChildren<GuardianSelectListViewController>(true);
            EngineLoop.RunUntil(() => heroChoice.GetComponentsInChildren<GuardianSelectButtonContainer>().Length == 3, 300);
            return root;
        }

        /// <summary>A flick upwards on the card, as the finger does it: begin, then end 100 points higher.</summary>
        private static void FlickUp(ArenaPickTargetCard card)
        {
            var flick = card.GetComponentInChildren<UIFlick>();
            flick.OnBeginDrag(new PointerEventData(EventSystem.current) { pressPosition = Vector2.zero, position = Vector2.zero });
            flick.OnEndDrag(new PointerEventData(EventSystem.current) { pressPosition = Vector2.zero, position = new Vector2(0f, 100f) });
        }

        /// <summary>Entered with chips, the first hero and the first of each three cards picked: back in the lobby with the run's deck.</summary>
        private static GameObject PlayToTheLobbyWithADeck()
        {
            var root = EnterWithChips();
            root.GetComponentInChildren<GuardianSelectButtonContainer>().OnGuardianSelected();
            root.GetComponentInChildren<GuardianSelectListContainer>().OnDecisionButtonClicked();
            var pick = root.GetComponentInChildren<CardPickViewController>(true);
            for (int i = 0; i < Mana.Model.Config.VALID_DECK_CARD_NUM; i++)
            {
                EngineLoop.RunUntil(() => pick.GetComponentsInChildren<ArenaPickTargetCard>().Length == 3, 300);
                FlickUp(pick.GetComponentsInChildren<ArenaPickTargetCard>()[0]);
                EngineLoop.RunFrames(5);
            }
            var lobby = root.GetComponentInChildren<ArenaLandingOpenContainer>(true);
            EngineLoop.RunUntil(() => lobby.gameObject.activeInHierarchy, 300);
            return root;
        }

        /// <summary>
        /// The CPU players and decks the matching falls back to (one deck switched off), the backgrounds a battle draws
        /// from, and a matching that gives up after a second, given to the server stand-in and read by the title's
        /// master data step.
        /// </summary>
        private static void LoadMatchMasters()
        {
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[]
            {
                new PvpCpuMaster(new ArrayList
                {
                    Row(("ID", 7L), ("BattleType", (long)Mana.Model.Battle.BattleType.RankBattle), ("BattleId", 0L), ("CpuName", "Arena CPU"), ("TitleId", 1L), ("RankId", 115L), ("Rate", 1500L), ("AILogicType", (long)Mana.Model.Battle.AILogicType.Evaluation),
                        ("AILogicId", 3L), ("GuardianId", (long)ArenaMasterData.Heroes[1]), ("CardIds", new List<object>()), ("IsValid", true)),
                }),
                new ArenaCpuDeckMaster(new ArrayList
                {
                    Row(("ID", 1L), ("GuardianId", (long)ArenaMasterData.Heroes[1]), ("CardIds", new ArrayList(ArenaMasterData.CardsOfAlliance(2).Select(id => (object)(long)id).ToList())), ("IsValid", true)),
                    Row(("ID", 2L), ("GuardianId", (long)ArenaMasterData.Heroes[2]), ("CardIds", new ArrayList(ArenaMasterData.CardsOfAlliance(3).Select(id => (object)(long)id).ToList())), ("IsValid", false)),
                }),
                new BattleBackgroundMaster(new ArrayList { Row(("ID", 1L), ("BackgroundId", 1L), ("BgmName", "bgm_battle"), ("IsRandomAvailable", true)) }),
                new TipsMaster(new ArrayList()),
                new ArenaVariousMaster(new ArrayList(new object[]
                {
                    Row(("ID", 1L), ("Type", (long)ArenaVariousType.PickRatioSpellCard), ("Value1", "1.0")),
                    Row(("ID", 2L), ("Type", (long)ArenaVariousType.MatchingDefaultMsecTimeout), ("Value1", "1000")),
                }.Concat(Guide(ArenaVariousType.GuideCharaSettingWin, 1, 2, 3)).Concat(Guide(ArenaVariousType.GuideCharaSettingLose, 1, 2))
                    .Concat(Guide(ArenaVariousType.GuideCharaSettingFinished, 2, 3)).ToList())),
            });
            ServerSession.LoadMasters();
        }

        /// <summary>The guide's words on the arena's result after this many wins (losses; wins at the run's end).</summary>
        private static IEnumerable<object> Guide(ArenaVariousType type, params int[] counts)
        {
            return counts.Select(n => (object)Row(("ID", (long)type + n), ("Type", (long)type), ("Value1", n.ToString()), ("Value2", "emotion" + n), ("Value3", "ARENA_GUIDE_" + n), ("Value4", "voice" + n)));
        }

        /// <summary>
        /// The battle handed over, built by the start from its parameter and played on the screen's handlers to a win (retired
        /// from its menu for a loss): the arena's result modal, and its OK once it asks for it, back to the arena.
        /// </summary>
        private static GameObject PlayInTheBattleScene(Mana.Model.SceneParameter.BattleSceneParam param, bool isWin)
        {
            var loader = UnityEngine.SceneManagement.SceneManager.SceneLoader;
            var scene = Mana.Tests.BattleScene.BattleScene.Switch(param);
            UnityEngine.SceneManagement.SceneManager.SceneLoader = loader;
            var modal = scene.PlayToResult<ArenaBattleResultModal>(retire: !isWin);
            Assert.True(modal != null && EngineLoop.Exceptions.Count == 0, scene.StateName + " " + ArenaScene.Errors());
            Assert.Equal(isWin, scene.BattleInfo.OpponentUser.IsDead());
            var confirm = ArenaScene.Field<Mana.Library.Animation.AnimatorHandler>(modal, "_confirmAreaHandler").gameObject;
            EngineLoop.RunUntil(() => confirm.activeSelf, 600);
            modal.ClickNextButton();
            EngineLoop.RunFrames(60);
            return UnityEngine.Object.FindObjectsOfType<Mana.Scene.SceneRoot>().Single().gameObject;
        }

        [Fact]
        public void Matches_CancelledMatchingStartsNoBattle_TheCpuFallbackHandsTheValidDeckToTheBattle_ResultsRegistered()
        {
            NewPlayer(Mana.Model.Config.Arena.ARENA_CHIP_ENTRY_FEE);
            LoadMatchMasters();
            var root = PlayToTheLobbyWithADeck();
            var deck = new UserArenaChallengeRepository().CreateSingleOrDefault().CardIds;

            // The battle start, then cancel on the matching window: no battle.
            root.GetComponentInChildren<ArenaLandingOpenContainer>().OnBattleStartButtonClicked();
            var matching = root.GetComponentInChildren<CommonMatchingModalWindow>();
            Assert.True(matching.IsOpen);
            matching.OnCancelClicked();
            EngineLoop.RunFrames(120);
            Assert.Empty(ArenaScene.Battles);

            // Again, and no one else is looking for a match: after the matching's time the CPU with the valid deck.
            root.GetComponentInChildren<ArenaLandingOpenContainer>().OnBattleStartButtonClicked();
            EngineLoop.RunUntil(() => ArenaScene.Battles.Count > 0, 600);
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            var battle = Assert.Single(ArenaScene.Battles);
            Assert.Equal(Mana.Model.Battle.BattleType.ArenaBattle, battle.Type);
            Assert.Equal(deck, battle.SelfCardIds);
            Assert.Equal(ArenaMasterData.CardsOfAlliance(2), battle.OpponentCardIds);
            Assert.Equal(ArenaMasterData.Heroes[1], battle.OpponentGuardian.GuardianModel.ID);

            // A win, then a loss, each played in the battle scene: its result modal's OK back to the lobby, the result registered on the run.
            root = PlayInTheBattleScene(battle, true);
            Assert.True(root.GetComponentInChildren<ArenaLandingOpenContainer>().gameObject.activeInHierarchy);
            root = PlayResults(root, false);

            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            ServerSession.LoadPlayerData();
            var run = new UserArenaChallengeRepository().CreateSingleOrDefault();
            Assert.Equal((1, 1), (run.WinCount, run.LoseCount));
            Assert.Equal(new uint[] { 0, 0 }, run.OpponentUserIds);
            Assert.True(root.GetComponentInChildren<ArenaLandingOpenContainer>().gameObject.activeInHierarchy);
        }

        /// <summary>The run's rewards (three wins give 50 chips, two 30, one 20, no win 10 chips), given to the server stand-in and read by the title's master data step.</summary>
        private static void LoadRewardMasters()
        {
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[]
            {
                new ArenaRewardMaster(new ArrayList
                {
                    Reward(1, 3, (RewardType.ArenaChip, 50)), Reward(2, 0, (RewardType.ArenaChip, 10)), Reward(3, 1, (RewardType.ArenaChip, 20)), Reward(4, 2, (RewardType.ArenaChip, 30)),
                }),
            });
            ServerSession.LoadMasters();
        }

        private static IDictionary Reward(uint id, int winCount, params (RewardType Type, int Num)[] items)
        {
            var row = Row(("ID", (long)id), ("WinCount", (long)winCount), ("Weight", 1L));
            for (int i = 0; i < items.Length; i++)
            {
                row["RewardType" + (i + 1)] = (long)items[i].Type;
                row["RewardId" + (i + 1)] = 0L;
                row["RewardNum" + (i + 1)] = (long)items[i].Num;
            }
            return row;
        }

        /// <summary>The lobby's battle start, the battle handed over and played to each of these results in turn (each back in the arena).</summary>
        private static GameObject PlayResults(GameObject root, params bool[] results)
        {
            foreach (bool isWin in results)
            {
                int battles = ArenaScene.Battles.Count;
                root.GetComponentInChildren<ArenaLandingOpenContainer>().OnBattleStartButtonClicked();
                EngineLoop.RunUntil(() => ArenaScene.Battles.Count > battles, 600);
                root = PlayInTheBattleScene(ArenaScene.Battles.Last(), isWin);
            }
            return root;
        }

        /// <summary>The egg stands waiting for the tap; the player taps it (twice), the rewards come up, then OK.</summary>
        private static void OpenTheEgg(GameObject root)
        {
            var egg = root.GetComponentInChildren<ArenaRewardEffectContainer>(true);
            EngineLoop.RunUntil(() => ArenaScene.Field<bool>(egg, "_waitForTouchEgg"), 300);
            egg.OnClickTouchHandler();
            egg.OnClickTouchHandler();
            EngineLoop.RunUntil(() => egg.GetComponentsInChildren<ArenaRewardCommonUI>().Length > 0, 300);
            egg.OnRewardOKClicked();
            EngineLoop.RunFrames(120);
        }

        [Fact]
        public void Reward_ThreeWinsThenThreeLosses_TheEggTappedTwiceGivesTheThreeWinRewardOnce_TheRunFinished()
        {
            NewPlayer(Mana.Model.Config.Arena.ARENA_CHIP_ENTRY_FEE);
            LoadMatchMasters();
            LoadRewardMasters();
            var root = PlayToTheLobbyWithADeck();
            root = PlayResults(root, true, true, true, false, false, false);
            Assert.True(new UserArenaChallengeRepository().CreateSingleOrDefault().CanGetReward);

            OpenTheEgg(root);

            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            ServerSession.LoadPlayerData();
            Assert.Equal(50, ArenaChips());
            Assert.False(new UserArenaChallengeRepository().CreateSingleOrDefault().IsEntered);
            Assert.Equal(3, new UserArenaChallengeHistoryRepository().CreateAll().Single().WinCount);
            // The lobby stands closed again, its chip entry off (50 chips against a fee of 100).
            var panel = root.GetComponentInChildren<ArenaLandingCloseContainer>();
            Assert.NotNull(panel);
            Assert.False(ArenaScene.Field<PatternButton>(panel, "_enterByArenaChipButton").IsInteractable);
        }

        [Fact]
        public void Records_ARunRetiredBeforeABattleAndAFinishedOne_TheFooterShowsBestAverageEntriesAndTheLastResult()
        {
            NewPlayer(2 * Mana.Model.Config.Arena.ARENA_CHIP_ENTRY_FEE);
            LoadMatchMasters();
            LoadRewardMasters();
            // A first run: No on the retire question (nothing happens), then retired before any battle.
            var root = PlayToTheLobbyWithADeck();
            root.GetComponentInChildren<ArenaLandingContainer>().OnRetireButtonClicked();
            var retire = root.GetComponentInChildren<ArenaRetireSelectModalWindow>();
            retire.OnNoClicked();
            EngineLoop.RunFrames(10);
            Assert.False(new UserArenaChallengeRepository().CreateSingleOrDefault().IsRetired);
            root.GetComponentInChildren<ArenaLandingContainer>().OnRetireButtonClicked();
            retire.OnYesClicked();
            var confirm = root.GetComponentInChildren<ArenaRetireConfirmModalWindow>();
            confirm.OnYesClicked();
            EngineLoop.RunFrames(30);
            OpenTheEgg(root);
            // A second run: two wins, three losses.
            root = PlayResults(PlayToTheLobbyWithADeck(), true, true, false, false, false);
            OpenTheEgg(root);

            // The footer's record button.
            root.GetComponentInChildren<ArenaMainFooter>().OnClickBattleRecordButton();
            EngineLoop.RunFrames(10);
            var records = root.GetComponentInChildren<ArenaRecordsModalWindow>();

            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            Assert.True(records.IsOpen);
            Assert.Equal("2勝", ArenaScene.Field<UnityEngine.UI.Text>(records, "_totalBestWinNum").text);
            Assert.Equal("1勝", ArenaScene.Field<UnityEngine.UI.Text>(records, "_totalAverageWinNum").text);
            Assert.Equal("2回", ArenaScene.Field<UnityEngine.UI.Text>(records, "_totalTryNum").text);
            Assert.Equal("2勝", ArenaScene.Field<UnityEngine.UI.Text>(records, "_recentLastRecordNum").text);
            // The last run's deck, titled with its wins and losses.
            records.OnRecentDeckClicked();
            var deck = root.GetComponentInChildren<Mana.GameComponent.Common.UI.Modal.DeckCardListModalWindow>().GetComponentInChildren<Mana.GameComponent.Common.UI.DeckSelect.DeckBaseContainer>();
            Assert.Equal("前回のデッキ（2勝3敗）", ArenaScene.Field<UnityEngine.UI.Text>(deck, "_deckText").text);
            ServerSession.LoadPlayerData();
            Assert.Equal(10 + 30, ArenaChips());
        }

        [Fact]
        public void Picks_DecisionBeforeAChoiceIgnored_TheSecondHeroThenThirtyCardsOfItsAlliance_BackInTheLobbyWithTheDeck()
        {
            NewPlayer(Mana.Model.Config.Arena.ARENA_CHIP_ENTRY_FEE);
            var root = EnterWithChips();
            var heroes = root.GetComponentInChildren<GuardianSelectListContainer>();
            var buttons = heroes.GetComponentsInChildren<GuardianSelectButtonContainer>();
            var offered = buttons.Select(b => b.GuardianModel.ID).ToArray();

            // The decision before any hero is chosen: the button is off, nothing is saved.
            var decision = ArenaScene.Field<PatternButton>(heroes, "_decisionButton");
            Tap(decision);
            Assert.Equal(0u, new UserArenaChallengeRepository().CreateSingleOrDefault().GuardianId);

            // The second hero, then the decision: the card pick comes up with three cards of that hero's alliance.
            buttons[1].OnGuardianSelected();
            Tap(decision);
            var pick = root.GetComponentInChildren<CardPickViewController>(true);
            EngineLoop.RunUntil(() => pick.GetComponentsInChildren<ArenaPickTargetCard>().Length == 3, 300);
            uint alliance = new Mana.Repository.MasterData.GuardianRepository(MasterContextMap.Default).CreateById(offered[1]).AllianceId;
            var picked = new List<uint>();
            for (int i = 0; i < Mana.Model.Config.VALID_DECK_CARD_NUM; i++)
            {
                var cards = pick.GetComponentsInChildren<ArenaPickTargetCard>();
                Assert.Equal(3, cards.Length);
                Assert.All(cards, c => Assert.Contains(c.CardInfo.ID, ArenaMasterData.CardsOfAlliance(alliance)));
                FlickUp(cards[0]);
                picked.Add(cards[0].CardInfo.ID);
                EngineLoop.RunFrames(5);
            }
            var lobby = root.GetComponentInChildren<ArenaLandingOpenContainer>(true);
            EngineLoop.RunUntil(() => lobby.gameObject.activeInHierarchy, 300);

            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            Assert.True(lobby.gameObject.activeInHierarchy);
            ServerSession.LoadPlayerData();
            var run = new UserArenaChallengeRepository().CreateSingleOrDefault();
            Assert.Equal(offered[1], run.GuardianId);
            Assert.Equal(picked, run.CardIds);
        }

        [Fact]
        public void Entry_ChipsOneShortRefused_TheFeeInHandPaysAndOpensTheHeroChoice_GemsShortShowTheShortfall()
        {
            int fee = Mana.Model.Config.Arena.ARENA_CHIP_ENTRY_FEE;
            NewPlayer(fee - 1);
            var root = ArenaScene.Enter(Scenes.Arena);
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            var panel = root.GetComponentInChildren<ArenaLandingCloseContainer>();
            var chipButton = ArenaScene.Field<PatternButton>(panel, "_enterByArenaChipButton");
            var gemButton = ArenaScene.Field<PatternButton>(panel, "_enterByGemButton");

            // One chip short: the chip entry is off and a tap opens nothing.
            Assert.False(chipButton.IsInteractable);
            Tap(chipButton);
            Assert.Null(root.GetComponentInChildren<ArenaEnterConfirmModalWindow>());

            // No gems against a fee of 150: the gem entry (on once the fee came from the store) shows the shortfall.
            Assert.True(gemButton.IsInteractable);
            Tap(gemButton);
            EngineLoop.RunFrames(10);
            var gemError = root.GetComponentInChildren<GemErrorModalWindow>();
            Assert.NotNull(gemError);
            Assert.True(gemError.IsOpen);
            Assert.Null(root.GetComponentInChildren<ArenaEnterConfirmModalWindow>());

            // One chip more (equal is enough): the chip entry goes through; Yes pays the fee and opens the run.
            var tx = new StorableDaoTransaction();
            new Mana.Service.UserProfileService().GiveArenaChip(1, tx);
            ServerSession.Wait(tx.Commit());
            root = ArenaScene.Enter(Scenes.Arena);
            panel = root.GetComponentInChildren<ArenaLandingCloseContainer>();
            chipButton = ArenaScene.Field<PatternButton>(panel, "_enterByArenaChipButton");
            Assert.True(chipButton.IsInteractable);
            Tap(chipButton);
            var confirm = root.GetComponentInChildren<ArenaEnterConfirmModalWindow>();
            Assert.True(confirm.IsOpen);
            confirm.OnYesClicked();
            var heroChoice = root.GetComponentInChildren<GuardianSelectListViewController>(true);
            EngineLoop.RunUntil(() => heroChoice.GetComponentsInChildren<GuardianSelectButtonContainer>().Length == 3, 300);

            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            Assert.Equal(3, heroChoice.GetComponentsInChildren<GuardianSelectButtonContainer>().Length);
            ServerSession.LoadPlayerData();
            Assert.Equal(0, ArenaChips());
            Assert.True(new UserArenaChallengeRepository().CreateSingleOrDefault().IsEntered);
            var offer = new UserArenaPickGuardianRepository().CreateSingleOrDefault();
            Assert.Equal(ArenaMasterData.Heroes, new[] { offer.GuardianId1, offer.GuardianId2, offer.GuardianId3 }.OrderBy(id => id).ToArray());
        }
    }
}
