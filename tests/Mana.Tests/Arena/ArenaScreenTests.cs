using System.Linq;
using Mana.GameComponent.Arena.Controller.ViewController;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Arena.UI.CardPick;
using Mana.GameComponent.Arena.UI.GuardianSelect;
using Mana.GameComponent.Arena.UI.Landing;
using Mana.GameComponent.Arena.UI.Modal;
using Mana.GameComponent.Arena.UI.Modal.ArenaRewardModal;
using Mana.Model.Reward;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model;
using UnityEngine.EventSystems;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Arena;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using UnityEngine;
using Mana.Tests.Deck;
using Mana.Start;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Arena
{
    /// <summary>
    /// The arena screens as the scene joins them, on the engine loop over the server stand-in.
    /// </summary>
    public class ArenaScreenTests
    {
        private static void UseResources()
        {
            var folder = System.IO.Directory.CreateTempSubdirectory("arena-scene").FullName;
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "Texts"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Texts", "Japanese.json"), "{}");
            Resources.RootPath = folder;
        }

        private static SceneWiring Wiring()
        {
            return new SceneWiring()
                .Override("GuardianSelectListContainer._guardianSelectButtonContainerOpenAnimationNameList", go => new System.Collections.Generic.List<string> { "In1", "In2", "In3" })
                .Override("GuardianSelectListContainer._guardianSelectListContainerCloseAnimationNameList", go => new System.Collections.Generic.List<string> { "Out1", "Out2", "Out3" })
                .Override("GuardianSelectListContainer._guardianSelectButtonParentTransformList", go => Enumerable.Range(1, 3).Select(i =>
                {
                    var slot = SceneWiring.NewObject("Slot" + i);
                    slot.transform.SetParent(go.transform, false);
                    return slot.transform;
                }).ToList())
                .Override("GuardianSelectButtonContainer._backgroundOnGameObject", go => ChildWith<Mana.Library.Animation.AnimatorHandler>(go, "BackgroundOn"))
                .Override("ArenaCardAppearanceContainer._pickTargetCardParentTransformList", go => Enumerable.Range(1, 3).Select(i =>
                {
                    var slot = SceneWiring.NewObject("PickSlot" + i);
                    slot.transform.SetParent(go.transform, false);
                    return slot.transform;
                }).ToList())
                .Prefab("ArenaCardAppearanceContainer._arenaPickCardTargetCardPrefab", typeof(ArenaPickTargetCard))
                .Prefab("CardPickContainer._arenaDeckCompletedPrefab", typeof(Mana.Library.Animation.AnimatorHandler))
                .Configure("ResourceStore", store => SetResources(store, "1", "2", "3"));
        }

        /// <summary>A child object holding a component that the owner's script looks up with GetComponent.</summary>
        private static GameObject ChildWith<T>(GameObject owner, string name) where T : Component
        {
            var child = SceneWiring.NewObject(name);
            child.transform.SetParent(owner.transform, false);
            child.AddComponent<T>();
            return child;
        }

        /// <summary>A resource store (an asset of the scene) holding an empty sprite for each key.</summary>
        private static void SetResources(object store, params string[] keys)
        {
            var list = (System.Collections.IList)store.GetType().GetField("_resourceList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(store);
            foreach (var key in keys)
            {
                var resource = new Mana.GameComponent.Common.Resource();
                typeof(Mana.GameComponent.Common.Resource).GetField("_key", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(resource, key);
                list.Add(resource);
            }
        }

        /// <summary>
        /// What the lobby commits when the player enters: the run opened and three heroes drawn for the choice.
        /// </summary>
        private static void EnterAsTheLobbyDoes()
        {
            var tx = new StorableDaoTransaction();
            new EnterArenaService(new UserArenaChallengeRepository(), new System.DateTime(2026, 12, 13, 10, 0, 0)).Execute(tx);
            new LotPickGuardianListService(new UserArenaPickGuardianRepository(),
                new GuardianRepository(MasterContextMap.Default).CreateAll().Where(model => model.IsPlayerAvailable).ToList(),
                new ArenaPickGuardianWeightRepository().CreateAll()).Execute(tx);
            ServerSession.Wait(tx.Commit());
        }

        [Fact]
        public void GuardianSelect_PickAHero_SavesTheChoiceAndDrawsThreeCardsOfItsAlliance()
        {
            ServerSession.NewPlayer();
            UseResources();
            ArenaMasterData.Load();
            EnterAsTheLobbyDoes();
            var offered = new UserArenaPickGuardianRepository().CreateSingleOrDefault();
            var offeredIds = new[] { offered.GuardianId1, offered.GuardianId2, offered.GuardianId3 };
            // One hero of each alliance, in the order drawn.
            Assert.Equal(ArenaMasterData.Heroes, offeredIds.OrderBy(id => id).ToArray());

            var wiring = Wiring();
            var header = wiring.Build<ArenaMainHeader>("ArenaMainHeader");
            var footer = wiring.Build<ArenaMainFooter>("ArenaMainFooter");
            var screen = wiring.Build<GuardianSelectListViewController>("GuardianSelectListViewController");
            bool saved = false;
            screen.onPickAndSaved += () => saved = true;
            screen.Initialize(header, footer, null);
            bool opened = false;
            screen.Open(new GuardianSelectListViewControllerParam(() => { }), () => opened = true);
            EngineLoop.RunUntil(() => opened, 30);
            Assert.True(opened);

            // The three offered heroes stand in their slots; the player taps the second, then the decision button.
            var buttons = screen.GetComponentsInChildren<GuardianSelectButtonContainer>();
            Assert.Equal(offeredIds, buttons.Select(b => b.GuardianModel.ID).ToArray());
            buttons[1].OnGuardianSelected();
            screen.GetComponentInChildren<GuardianSelectListContainer>().OnDecisionButtonClicked();
            EngineLoop.RunUntil(() => saved, 100);
            Assert.True(saved);

            // The choice and the first three candidates were committed to the server.
            ServerSession.LoadPlayerData();
            var run = new UserArenaChallengeRepository().CreateSingleOrDefault();
            Assert.True(run.IsEntered);
            Assert.Equal(offeredIds[1], run.GuardianId);
            Assert.Empty(run.CardIds);
            var candidates = new UserArenaPickCardRepository().CreateSingleOrDefault();
            var candidateIds = new[] { candidates.CardId1, candidates.CardId2, candidates.CardId3 };
            var chosenAlliance = new GuardianRepository(MasterContextMap.Default).CreateById(offeredIds[1]).AllianceId;
            Assert.All(candidateIds, id => Assert.Contains(id, ArenaMasterData.CardsOfAlliance(chosenAlliance)));
        }
    
        /// <summary>A flick upwards on the card, as the finger does it: begin, then end 100 points higher.</summary>
        private static void FlickUp(ArenaPickTargetCard card)
        {
            var flick = card.GetComponentInChildren<UIFlick>();
            flick.OnBeginDrag(new PointerEventData(EventSystem.current) { pressPosition = new Vector2(0f, 0f), position = new Vector2(0f, 0f) });
            flick.OnEndDrag(new PointerEventData(EventSystem.current) { pressPosition = new Vector2(0f, 0f), position = new Vector2(0f, 100f) });
        }

        [Fact]
        public void CardPick_FlickOneOfThreeCandidatesThirtyTimes_BuildsTheDeckAndFinishes()
        {
            ServerSession.NewPlayer();
            UseResources();
            ArenaMasterData.Load();
            EnterAsTheLobbyDoes();
            var hero = new UserArenaPickGuardianRepository().CreateSingleOrDefault().GuardianId1;
            var heroAlliance = new GuardianRepository(MasterContextMap.Default).CreateById(hero).AllianceId;
            // What the hero choice commits: the hero and the first candidates.
            var tx = new StorableDaoTransaction();
            new PickGuardianService(new UserArenaChallengeRepository(), new UserArenaTotalStatisticsRepository(), hero).Execute(tx);
            new LotPickCardListService(new UserArenaPickCardRepository(), new ArenaVariousRepository(), new Mana.Repository.CardInfoRepository().CreateForArenaPick(heroAlliance),
                new ArenaPickCardRarityWeightRepository().CreateAll(), new ArenaPickCardWeightRepository().CreateAll(), 1).Execute(tx);
            ServerSession.Wait(tx.Commit());

            var wiring = Wiring();
            var header = wiring.Build<ArenaMainHeader>("ArenaMainHeader");
            var footer = wiring.Build<ArenaMainFooter>("ArenaMainFooter");
            var screen = wiring.Build<CardPickViewController>("CardPickViewController");
            bool finished = false;
            screen.onAllCardPickFinished += () => finished = true;
            screen.Initialize(header, footer, null);
            screen.Open(new CardPickViewControllerParam(() => { }));
            EngineLoop.RunFrames(3);

            var picked = new System.Collections.Generic.List<uint>();
            for (int pick = 1; pick <= Config.VALID_DECK_CARD_NUM; pick++)
            {
                // The three candidates on the table are the ones saved on the server; the player flicks the first up.
                var offer = new UserArenaPickCardRepository().CreateSingleOrDefault();
                var cards = screen.GetComponentsInChildren<ArenaPickTargetCard>();
                Assert.Equal(new[] { offer.CardId1, offer.CardId2, offer.CardId3 }, cards.Select(c => c.CardInfo.ID).ToArray());
                Assert.All(cards, c => Assert.Contains(c.CardInfo.ID, ArenaMasterData.CardsOfAlliance(heroAlliance)));
                FlickUp(cards[0]);
                picked.Add(cards[0].CardInfo.ID);
                EngineLoop.RunFrames(5);
                Assert.Equal(picked, new UserArenaChallengeRepository().CreateSingleOrDefault().CardIds);
            }
            EngineLoop.RunUntil(() => finished, 30);
            Assert.True(finished);

            // The thirty cards are the run's deck on the server.
            ServerSession.LoadPlayerData();
            var run = new UserArenaChallengeRepository().CreateSingleOrDefault();
            Assert.Equal(hero, run.GuardianId);
            Assert.Equal(picked, run.CardIds);
            // The deck list's fade ends before the scene goes (no tween is left to run on the next scene's frames).
            EngineLoop.RunFrames(120);
        }
    
        /// <summary>A tap on the button as the event system delivers it.</summary>
        private static void Tap(PatternButton button)
        {
            var target = button.GetComponentInChildren<UIGameButton>();
            target.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        private static int ArenaChips()
        {
            return new Mana.Service.UserProfileService().CreateCurrentUserProfile().UserProfileModel.ArenaChipNum;
        }

        [Fact]
        public void EntryPanel_ChipsShortOfTheFee_ChipEntryStaysClosedAndThePaymentIsRefused()
        {
            // A new player as the title makes one: the player data initialized (profile with no chips).
            UseResources();
            PlayerServiceTests.NewInitializedPlayer();
            ArenaMasterData.Load();
            int fee = Config.Arena.ARENA_CHIP_ENTRY_FEE;
            var tx = new StorableDaoTransaction();
            new Mana.Service.UserProfileService().GiveArenaChip(fee - 1, tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            Assert.Equal(fee - 1, ArenaChips());

            // The lobby's entry panel, its chip button wired to the panel as in the scene.
            var wiring = Wiring();
            var panel = wiring.Build<ArenaLandingCloseContainer>("ArenaLandingCloseContainer");
            var chipButton = (PatternButton)typeof(ArenaLandingCloseContainer).GetField("_enterByArenaChipButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(panel);
            chipButton.GetComponentInChildren<UIGameButton>().onClick.AddListener(panel.OnEnterByArenaChipButtonClicked);
            int entries = 0;
            panel.onEnterByArenaChipButtonClicked += () => entries++;

            // One chip short: the button is closed and a tap does nothing.
            panel.Open(ArenaChips());
            Assert.False(chipButton.IsInteractable);
            Tap(chipButton);
            Assert.Equal(0, entries);

            // Were the payment made anyway, the profile refuses it and nothing is saved.
            tx = new StorableDaoTransaction();
            Assert.ThrowsAny<System.Exception>(() => new Mana.Service.UserProfileService().RemoveArenaChip(fee, tx));
            ServerSession.LoadPlayerData();
            Assert.Equal(fee - 1, ArenaChips());
            Assert.Null(new UserArenaChallengeRepository().CreateSingleOrDefault());

            // With the fee in hand (equal is enough) the tap goes through, and the lobby's payment and entry commit together.
            tx = new StorableDaoTransaction();
            new Mana.Service.UserProfileService().GiveArenaChip(1, tx);
            ServerSession.Wait(tx.Commit());
            panel.Open(ArenaChips());
            Assert.True(chipButton.IsInteractable);
            Tap(chipButton);
            Assert.Equal(1, entries);
            tx = new StorableDaoTransaction();
            new Mana.Service.UserProfileService().RemoveArenaChip(fee, tx);
            new EnterArenaService(new UserArenaChallengeRepository(), new System.DateTime(2026, 12, 13, 10, 0, 0)).Execute(tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            Assert.Equal(0, ArenaChips());
            Assert.True(new UserArenaChallengeRepository().CreateSingleOrDefault().IsEntered);
        }
    
        private static System.Collections.IDictionary Reward(uint id, int winCount, int weight, params (RewardType Type, int Num)[] items)
        {
            var row = Row(("ID", (long)id), ("WinCount", (long)winCount), ("Weight", (long)weight));
            for (int i = 0; i < items.Length; i++)
            {
                row["RewardType" + (i + 1)] = (long)items[i].Type;
                row["RewardId" + (i + 1)] = 0L;
                row["RewardNum" + (i + 1)] = (long)items[i].Num;
            }
            return row;
        }

        [Fact]
        public void RewardTable_PerWinCount_ItemsOfEveryDrawAreFixedAndTheOthersShowTheirOdds()
        {
            ServerSession.NewPlayer();
            UseResources();
            ArenaMasterData.Load();
            // Three wins draw one of two rewards, both with 50 chips: 100 coins (weight 30) or 20 dust (weight 70). No win: 10 chips.
            TeldaRel.Transaction.HeapManager.Put(new Mana.Dao.MasterData.ArenaRewardMaster(new System.Collections.ArrayList
            {
                Reward(1, 3, 30, (RewardType.ArenaChip, 50), (RewardType.Coin, 100)),
                Reward(2, 3, 70, (RewardType.ArenaChip, 50), (RewardType.Dust, 20)),
                Reward(3, 0, 1, (RewardType.ArenaChip, 10)),
            }).CloneRaw());

            SceneWiring wiring = null;
            wiring = Wiring()
                .Prefab("WinNumRewardListTable._randomRewardSeparateLinePrefab", typeof(RandomRewardListContainer))
                .Override("ArenaRewardModalWindow._arenaRewardContentsTabList", go => Enumerable.Range(1, 2).Select(i =>
                {
                    var tab = SceneWiring.NewObject("Tab" + i);
                    tab.transform.SetParent(go.transform, false);
                    return (ArenaRewardContentsTab)wiring.Wire(tab, typeof(ArenaRewardContentsTab));
                }).ToList());
            var window = wiring.Build<ArenaRewardModalWindow>("ArenaRewardModalWindow");
            window.Initialize();
            // What the lobby's reward button passes: the cards a reward can give and the reward table.
            window.InitializeParameters(new Mana.Repository.CardInfoRepository().CreateForArenaReward(), new ArenaRewardRepository().CreateAll());
            window.Show();

            var tables = window.GetComponentsInChildren<WinNumRewardListTable>();
            Assert.Equal(2, tables.Length);
            string Text(Component owner, string field)
            {
                return ((UnityEngine.UI.Text)owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner)).text;
            }
            // Ordered by win count; the items common to every draw of a win count are fixed, the rest come with their odds.
            Assert.Equal("COMMON_ITEM_ARENA_CHIPx10", Text(tables[0], "_fixedRewardListText"));
            Assert.Empty(tables[0].GetComponentsInChildren<RandomRewardListContainer>());
            Assert.Equal("COMMON_ITEM_ARENA_CHIPx50", Text(tables[1], "_fixedRewardListText"));
            // Two draws with a separator line (a blank block) between them.
            var draws = tables[1].GetComponentsInChildren<RandomRewardListContainer>()
                .Select(c => Text(c, "_rewardNameText") + " " + Text(c, "_probabilityText")).ToArray();
            Assert.Equal(new[] { "COMMON_ITEM_COINx100 30%", " ", "COMMON_ITEM_DUSTx20 70%" }, draws);
        }
    
        /// <summary>A run as the arena plays it: entered, a hero picked, the results registered, then finished or retired and finished.</summary>
        private static void PlayRun(uint hero, int wins, int losses, bool retire, int day)
        {
            var tx = new StorableDaoTransaction();
            var challenges = new UserArenaChallengeRepository();
            new EnterArenaService(challenges, new System.DateTime(2026, 12, day, 10, 0, 0)).Execute(tx);
            new PickGuardianService(challenges, new UserArenaTotalStatisticsRepository(), hero).Execute(tx);
            for (int i = 0; i < wins; i++)
            {
                challenges.UpdateWinOrLoseCount(true, tx);
            }
            for (int i = 0; i < losses; i++)
            {
                challenges.UpdateWinOrLoseCount(false, tx);
            }
            if (retire)
            {
                new RetireArenaService(challenges).Execute(tx);
            }
            new FinishArenaService(challenges, new UserArenaChallengeHistoryRepository(), new UserArenaTotalStatisticsRepository()).Execute(tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
        }

        [Fact]
        public void Records_AfterTwoFinishedRuns_ShowBestAverageEntriesAndLastResult()
        {
            var folder = System.IO.Directory.CreateTempSubdirectory("arena-scene").FullName;
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "Texts"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Texts", "Japanese.json"),
                "{\"COMMON_RECORD_DUEL_WIN_LOSS\": \"{0} wins\", \"ARENA_MODAL_BATTLE_RECORD_ENTRY_NUM_BODY_TEXT\": \"{0} entries\"}");
            Resources.RootPath = folder;
            ServerSession.NewPlayer();
            ArenaMasterData.Load();
            // Three wins with the first hero, then a retired run of two wins with the second.
            PlayRun(ArenaMasterData.Heroes[0], 3, 3, false, 13);
            PlayRun(ArenaMasterData.Heroes[1], 2, 1, true, 14);

            var window = Wiring().Build<ArenaRecordsModalWindow>("ArenaRecordsModalWindow");
            window.Initialize();
            // What the lobby does: the window knows the heroes players may pick; its record button shows the statistics.
            window.Initialize(new GuardianRepository(MasterContextMap.Default).CreateAll().Where(a => a.IsPlayerAvailable).ToList());
            window.Show(new UserArenaTotalStatisticsRepository().CreateSingle(), new UserArenaChallengeHistoryRepository().CreateAll());

            string Text(string field)
            {
                return ((UnityEngine.UI.Text)typeof(ArenaRecordsModalWindow).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window)).text;
            }
            Assert.Equal("3 wins", Text("_totalBestWinNum"));
            Assert.Equal("2.5 wins", Text("_totalAverageWinNum"));
            Assert.Equal("2 entries", Text("_totalTryNum"));
            Assert.Equal("2 wins", Text("_recentLastRecordNum"));
            Assert.Equal(1, new UserArenaTotalStatisticsRepository().CreateSingle().GetChoiceCount(ArenaMasterData.Heroes[0]));
        }

        [Fact]
        public void Run_AfterThePicks_CpuDeckFromTheValidMasterRowResultsRegisteredAndFinishingGivesTheReward()
        {
            PlayerServiceTests.NewInitializedPlayer();
            ArenaMasterData.Load();
            EnterAsTheLobbyDoes();
            var hero = new UserArenaPickGuardianRepository().CreateSingleOrDefault().GuardianId1;
            var tx = new StorableDaoTransaction();
            var challenges = new UserArenaChallengeRepository();
            new PickGuardianService(challenges, new UserArenaTotalStatisticsRepository(), hero).Execute(tx);
            var deck = Enumerable.Repeat(ArenaMasterData.CardsOfAlliance(1), 10).SelectMany(ids => ids.Take(3)).ToArray();
            foreach (var id in deck)
            {
                new PickCardService(challenges, id).Execute(tx);
            }
            ServerSession.Wait(tx.Commit());
            // The CPU decks: one valid, one switched off. No win: 10 chips; three wins: 50 chips.
            TeldaRel.Transaction.HeapManager.Put(new Mana.Dao.MasterData.ArenaCpuDeckMaster(new System.Collections.ArrayList
            {
                Row(("ID", 1L), ("GuardianId", (long)ArenaMasterData.Heroes[1]), ("CardIds", new System.Collections.ArrayList(ArenaMasterData.CardsOfAlliance(2).Select(id => (object)(long)id).ToList())), ("IsValid", true)),
                Row(("ID", 2L), ("GuardianId", (long)ArenaMasterData.Heroes[2]), ("CardIds", new System.Collections.ArrayList(ArenaMasterData.CardsOfAlliance(3).Select(id => (object)(long)id).ToList())), ("IsValid", false)),
            }).CloneRaw());
            TeldaRel.Transaction.HeapManager.Put(new Mana.Dao.MasterData.ArenaRewardMaster(new System.Collections.ArrayList
            {
                Reward(1, 3, 1, (RewardType.ArenaChip, 50)), Reward(2, 0, 1, (RewardType.ArenaChip, 10)),
            }).CloneRaw());

            // The matching controller's CPU opponent: always the valid deck, played by user 0.
            for (int i = 0; i < 10; i++)
            {
                var cpu = new ArenaCpuDeckService().SearchRandomCpuDeck().ArenaCpuDeckModel;
                Assert.Equal(ArenaMasterData.Heroes[1], cpu.GuardianId);
                Assert.Equal(ArenaMasterData.CardsOfAlliance(2), cpu.CardIds);
            }
            // The battle result as the arena's result helper stores it: three wins, then three losses end the run.
            foreach (var isWin in new[] { true, true, true, false, false, false })
            {
                tx = new StorableDaoTransaction();
                new Mana.Service.Battle.ArenaBattle.RegisterArenaBattleResultService(new UserArenaChallengeRepository(), new UserArenaTotalStatisticsRepository(), isWin, 0u).Execute(tx);
                ServerSession.Wait(tx.Commit());
            }
            ServerSession.LoadPlayerData();
            var run = new UserArenaChallengeRepository().CreateSingleOrDefault();
            Assert.Equal((3, 3), (run.WinCount, run.LoseCount));
            Assert.Equal(new uint[6], run.OpponentUserIds);
            Assert.Equal(deck, run.CardIds);
            Assert.True(run.CanGetReward);

            // What the lobby's egg opening does: the reward of three wins drawn and given, the run finished, in one commit.
            int chips = ArenaChips();
            var rewards = new RewardListLottery(new Mana.Model.Arena.ArenaRewardLottery(new ArenaRewardRepository().CreateAll().Where(m => m.WinCount == run.WinCount).ToList()).Lot(true).RewardArgList,
                new Mana.Repository.CardInfoRepository().CreateForArenaReward()).Lot();
            var claim = new StorableClaimAchievementTransaction();
            new Mana.Service.Reward.RewardService().GiveRewardList(rewards, claim);
            new FinishArenaService(new UserArenaChallengeRepository(), new UserArenaChallengeHistoryRepository(), new UserArenaTotalStatisticsRepository()).Execute(claim);
            ServerSession.Wait(claim.Commit());
            ServerSession.LoadPlayerData();
            Assert.Equal(chips + 50, ArenaChips());
            Assert.False(new UserArenaChallengeRepository().CreateSingleOrDefault().IsEntered);
            Assert.Equal(3, new UserArenaChallengeHistoryRepository().CreateAll().Single().WinCount);
        }
    }
}
