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
using Mana.Repository.PlayerData;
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
            Mana.Service.Sakasho.Payment.SakashoGetProductsProcess.ResetProcessCache();
        }

        /// <summary>A new player with this many arena chips and the arena's master data; the gem entry fee on the store.</summary>
        private static void NewPlayer(int chips, int gemFee = 150)
        {
            PlayerServiceTests.NewInitializedPlayer();
            ArenaMasterData.Load();
            ArenaScene.LoadSceneMasters();
            SakashoServer.Products.Add(new Dictionary<string, object> { ["id"] = 401L, ["currency_id"] = 100L, ["price"] = (long)gemFee, ["label"] = 40001L, ["product_type"] = 1L });
            var tx = new StorableDaoTransaction();
            new Mana.Service.UserProfileService().GiveArenaChip(chips, tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            Mana.Tests.Menu.MenuScene.LoadBalances();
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
