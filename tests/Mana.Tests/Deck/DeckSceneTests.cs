/*
 * Drives the deck scene from start to finish over a player whose first data comes from
 * DeckMasterData. Each test makes a new player with the given cards, dust and decks, starts the
 * scene with DeckScene.Start, then presses the scene's buttons or calls its transition controller
 * as those buttons would, checking the display state the controller reports after each step. Where
 * a step reaches the server, the test reloads player data with ServerSession.LoadPlayerData and
 * reads the repositories, so what was stored is checked apart from what the scene holds in memory.
 * Every test ends with _AssertNoErrors, which fails on any exception the engine loop caught except
 * the one tween error DeckScene filters out.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Deck.UI.DeckSelect;
using Mana.GameComponent.Deck.UI.Recipe;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Repository.PlayerData;
using Mana.Tests.Services;
using UniRx;
using UnityEngine;
using Xunit;
using static Mana.GameComponent.Deck.UI.ViewState;

namespace Mana.Tests.Deck
{
    /// <summary>
    /// The deck scene started as the program starts it (root, states, controllers) over the server stand-in, and
    /// driven as its buttons drive it.
    /// </summary>
    public class DeckSceneTests
    {
        /// <summary>
        /// The form for tests that need no extra master tables: only the tables
        /// DeckMasterData.Tables builds are served.
        /// </summary>
        private static DeckScene _StartScene(IDictionary<uint, int> cards, int dust, params UserDeck[] decks)
        {
            // An empty array adds nothing to the tables NewPlayer concatenates, so the player's
            // data is exactly the card pool and the given cards, dust and decks.
            return _StartScene(cards, dust, new TeldaRel.Transaction.Dao[0], decks);
        }

        private static DeckScene _StartScene(IDictionary<uint, int> cards, int dust, IEnumerable<TeldaRel.Transaction.Dao> masters, params UserDeck[] decks)
        {
            // The player is made before the scene is started, so the scene starts over this
            // player's cards, dust and decks.
            DeckMasterData.NewPlayer(cards, dust, masters, decks);
            var scene = DeckScene.Start();
            // The state is checked again here so that a scene that never reached "main" fails at
            // set-up, not at some later step; the message names the state it stopped in and joins
            // every exception the engine loop caught.
            Assert.True(scene.StateMachine.CurrentState.StateName == "main", "the scene stopped in " + scene.StateMachine.CurrentState.StateName + ": " + string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            return scene;
        }

        private static void _AssertNoErrors()
        {
            // A single wrapper, so every test ends with the same check.
            DeckScene.AssertNoErrors();
        }

        /// <summary>
        /// A tap on the owned card's tile in the edit screen: the card's detail window for editing.
        /// </summary>
        private static CardDetailEditModalWindow _TapOwnedCard(DeckScene scene, uint cardId)
        {
            // Tiles are searched among inactive objects too (the true arguments) and matched by
            // the id of the CardInfo each holds; tiles with no card info are skipped, and First
            // throws if no tile holds the card, which fails the test here.
            var tile = scene.Controller.GetComponentInChildren<DeckCardContainerList>(true)
                .GetComponentsInChildren<DeckEditDeckCardContainer>(true)
                .First(container => container.CardInfo != null && container.CardInfo.ID == cardId);
            // The tap goes straight to the tile's click handler, as a button press would.
            tile.OnClicked();
            // The window is searched among inactive objects, and IsOpen is checked too, so a tap
            // that leaves the window closed fails here rather than when a later button is pressed.
            var window = scene.Controller.GetComponentInChildren<CardDetailEditModalWindow>(true);
            Assert.True(window != null && window.IsOpen, "no card detail window");
            return window;
        }

        [Fact]
        public void DeckList_LandingShowsThePlayersDecks_NoNewDeckPastTheLimit()
        {
            // MAX_DECK_NUM decks with ids 1 to MAX_DECK_NUM, each holding one Soldier and one
            // Giant, so every deck slot the player has is used.
            var decks = Enumerable.Range(1, Mana.Model.Config.MAX_DECK_NUM)
                .Select(id => new UserDeck((uint)id, "deck " + id, DeckMasterData.Alliance, DeckMasterData.Guardian,
                    new List<uint> { DeckMasterData.Soldier, DeckMasterData.Giant }, "2026/12/01 00:00:00"))
                .ToArray();
            // The player owns two Soldiers and one Giant and has no dust; every deck lists the
            // same owned copies.
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 2 }, { DeckMasterData.Giant, 1 } }, 0, decks);
            var transition = scene.Transition;
            // The landing is the display state the scene opens on.
            Assert.Equal(DisplayState.DeckLanding, transition.CurrentDisplayState);

            // The landing's deck list button: every deck of the player has its frame in the list.
            scene.Controller.GetComponentInChildren<Mana.GameComponent.Deck.UI.Landing.DeckLandingContainer>(true).OnDeckListButtonClicked();
            // Settle's default 90 frames let the change of screen play out before the state and
            // the frames are read.
            scene.Settle();
            Assert.Equal(DisplayState.DeckSelect, transition.CurrentDisplayState);
            // Frames with no deck are skipped, and the ids are sorted, so the check holds whatever
            // order the list lays its frames out in.
            Assert.Equal(Enumerable.Range(1, Mana.Model.Config.MAX_DECK_NUM).Select(id => (uint)id).ToArray(),
                scene.Controller.GetComponentsInChildren<DeckBaseContainer>(true).Where(frame => frame.GetDeck() != null)
                    .Select(frame => frame.GetDeck().ID).OrderBy(id => id).ToArray());

            // Every deck slot is used: the list's "new deck" entry starts no new deck.
            scene.Controller.GetComponentInChildren<DeckNewContainer>(true).OnClicked();
            // The state is unchanged. In the next test the same entry, with no decks at all, moves
            // to AllianceSelection.
            Assert.Equal(DisplayState.DeckSelect, transition.CurrentDisplayState);
            _AssertNoErrors();
        }

        [Fact]
        public void Editing_NewDeck_CardsPutInUnderTheRules_FourthCopyAndOtherGuardiansCardRefused()
        {
            // Four Soldiers are owned, so the fourth copy can only be refused by the Soldier
            // status's MaxNumInDeck of 3; two Legends are owned, so the second Legend can only be
            // refused by its MaxNumInDeck of 1. GuardianOnly's status has ValidDeckGuardianId set
            // to OtherGuardian.
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 4 }, { DeckMasterData.Legend, 2 }, { DeckMasterData.GuardianOnly, 1 } }, 0);
            var transition = scene.Transition;

            // The buttons as the player presses them: the landing's deck list, the list's "new deck" entry, the
            // footer's main button on the alliance and the guardian screens (the first of each is chosen).
            var footer = scene.Controller.GetComponentInChildren<Mana.GameComponent.Deck.UI.Main.DeckMainFooter>(true);
            // No Settle runs between these clicks: each display state is read right after the
            // click that sets it.
            scene.Controller.GetComponentInChildren<Mana.GameComponent.Deck.UI.Landing.DeckLandingContainer>(true).OnDeckListButtonClicked();
            scene.Controller.GetComponentInChildren<DeckNewContainer>(true).OnClicked();
            Assert.Equal(DisplayState.AllianceSelection, transition.CurrentDisplayState);
            footer.ClickMainButton();
            Assert.Equal(DisplayState.GuardianDetail, transition.CurrentDisplayState);
            footer.ClickMainButton();
            // The frames let the edit screen for the new deck finish opening before its tiles are
            // flicked.
            scene.Settle();
            Assert.Equal(DisplayState.DeckEditForNew, transition.CurrentDisplayState);

            // Soldiers flicked up from the owned cards: three go in, the fourth (four are owned) is refused.
            for (int i = 0; i < 4; i++)
            {
                // FlickUp runs its own ten frames after each flick, so each flick is handled
                // before the next begins.
                DeckScene.FlickUp(scene, DeckMasterData.Soldier);
            }
            // Three, the MaxNumInDeck of status 101, the status of the Soldier card.
            Assert.Equal(3, transition.EditingDeck.GetCardNumByCardId(DeckMasterData.Soldier));
            // The Legend tapped in the owned list: its detail's plus puts it in; a second plus is refused (at most one
            // of it in a deck, though two are owned).
            var detail = _TapOwnedCard(scene, DeckMasterData.Legend);
            // The first plus adds the Legend; the second is refused by its MaxNumInDeck of 1.
            detail.OnPlusButtonClicked();
            detail.OnPlusButtonClicked();
            Assert.Equal(1, transition.EditingDeck.GetCardNumByCardId(DeckMasterData.Legend));
            // Only another guardian's deck may hold this card.
            DeckScene.FlickUp(scene, DeckMasterData.GuardianOnly);
            // The flick is refused because the deck's guardian is not OtherGuardian, the only
            // guardian this card's status allows.
            Assert.Equal(0, transition.EditingDeck.GetCardNumByCardId(DeckMasterData.GuardianOnly));
            // Sorted ids: three Soldiers (1010) then the Legend (1030); nothing else reached the
            // deck.
            Assert.Equal(new uint[] { DeckMasterData.Soldier, DeckMasterData.Soldier, DeckMasterData.Soldier, DeckMasterData.Legend },
                transition.EditingDeck.CardIdList.OrderBy(id => id).ToArray());
            _AssertNoErrors();
        }

        [Fact]
        public void Save_ShortDeckAsksFirst_NoKeepsEditing_YesSavesIt()
        {
            // FullDeckCards gives thirty cards: three Soldiers and three of each of the nine
            // fillers.
            var deck = new UserDeck(1, "mine", DeckMasterData.Alliance, DeckMasterData.Guardian, DeckMasterData.FullDeckCards(), "2026/12/01 00:00:00");
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 3 }, { DeckMasterData.Giant, 1 } }, 0, deck);
            var transition = scene.Transition;
            // These calls go straight to the transition controller, the same calls the deck list's
            // buttons lead to.
            transition.ShowDeckSelect();
            transition.EditDeck(1);
            scene.Settle();
            Assert.Equal(DisplayState.DeckEdit, transition.CurrentDisplayState);
            // A Soldier out and a Giant in: still thirty cards.
            Assert.True(transition.RemoveCard(CardInfo.Create(DeckMasterData.Soldier)));
            Assert.True(transition.AddCard(CardInfo.Create(DeckMasterData.Giant)));
            // A second Soldier out: twenty-nine, fewer than a deck needs; the footer's "fix" button asks first.
            Assert.True(transition.RemoveCard(CardInfo.Create(DeckMasterData.Soldier)));
            var footer = scene.Controller.GetComponentInChildren<Mana.GameComponent.Deck.UI.Main.DeckMainFooter>(true);
            // In the edit state the footer's main button saves; with 29 cards the illegal-deck
            // window opens instead.
            footer.ClickMainButton();
            scene.Settle();
            var illegal = scene.Controller.GetComponentInChildren<DeckIllegalModalWindow>(true);
            Assert.True(illegal.IsOpen);
            // No: back to the edit, nothing saved.
            illegal.ClickNoButton();
            scene.Settle();
            Assert.Equal(DisplayState.DeckEdit, transition.CurrentDisplayState);
            // Player data is reloaded before the repository is read, so the count comes from the
            // server, not from the scene.
            ServerSession.LoadPlayerData();
            // Still thirty: the stored deck is the one the init tables gave, untouched by the
            // edit.
            Assert.Equal(30, new UserDeckRepository().CreateById(1).CardIds.Length);

            // Asked again, Yes saves it as it is.
            footer.ClickMainButton();
            scene.Settle();
            illegal.ClickYesButton();
            scene.Settle();
            // Yes both saves the deck and leaves the edit for the deck list.
            Assert.Equal(DisplayState.DeckSelect, transition.CurrentDisplayState);
            ServerSession.LoadPlayerData();
            var saved = new UserDeckRepository().CreateById(1).CardIds;
            // 29 saved cards: Soldiers 3 − 2 = 1, Giants 0 + 1 = 1, as the next two lines check.
            Assert.Equal(29, saved.Length);
            Assert.Equal(1, saved.Count(id => id == DeckMasterData.Soldier));
            Assert.Equal(1, saved.Count(id => id == DeckMasterData.Giant));
            _AssertNoErrors();
        }

        [Fact]
        public void BuyAndSellCards_DustAndDecksFollow_ShortDustRefused()
        {
            // The deck lists all three Soldiers the player owns.
            var soldiers = new UserDeck(1, "soldiers", DeckMasterData.Alliance, DeckMasterData.Guardian,
                new List<uint> { DeckMasterData.Soldier, DeckMasterData.Soldier, DeckMasterData.Soldier }, "2026/12/01 00:00:00");
            // 50 dust covers one Soldier at 40 but not a Giant at 100.
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 3 } }, 50, soldiers);
            var transition = scene.Transition;
            transition.ShowCardList();
            Assert.Equal(DisplayState.CardList, transition.CurrentDisplayState);
            var soldier = CardInfo.Create(DeckMasterData.Soldier);
            var giant = CardInfo.Create(DeckMasterData.Giant);

            // Making a Giant needs 100 dust; with 50 the game does not even ask.
            Assert.False(transition.ConfirmBuyCard(giant));
            // Unchanged at 50: the refused request spends nothing.
            Assert.Equal(50, transition.DustNum);

            // A Soldier for 40: the confirm window's Yes makes it.
            Assert.True(transition.ConfirmBuyCard(soldier));
            var createWindow = scene.Controller.GetComponentInChildren<CardListCreateConfirmModalWindow>(true);
            Assert.Equal(soldier.ID, createWindow.CardInfo.ID);
            // The text the window shows is built from the Soldier's buy cost and its name, and is
            // compared whole, read from the window's _useDustNumText field.
            Assert.Equal(DeckMasterData.SoldierBuy + "ダストで" + soldier.Name + "を生成しますか？", Menu.MenuScene.Get<UnityEngine.UI.Text>(createWindow, "_useDustNumText").text);
            createWindow.OnYesClicked();
            scene.Settle();
            Assert.False(createWindow.IsOpen);
            // 3 + 1 = 4 Soldiers owned.
            Assert.Equal(4, transition.UserCardPossession.GetCardNumByCardId(DeckMasterData.Soldier));
            // 50 − 40 = 10 dust left.
            Assert.Equal(50 - DeckMasterData.SoldierBuy, transition.DustNum);

            // Breaking two: the deck holds three, so after the second the game warns first and the deck loses one.
            Assert.True(transition.ConfirmSellCard(soldier));
            var breakConfirm = scene.Controller.GetComponentInChildren<CardListBreakConfirmModalWindow>(true);
            // The three text fields give, in order, the number of cards broken, of rare-or-better
            // cards and of golden cards; the Soldier is one card of rarity 1 and not golden.
            Assert.Equal(new[] { "分解するカード: 1枚", "レア以上: 0枚", "ゴールデン: 0枚" },
                new[] { "_sellCardNumText", "_rareOrMoreCardNumText", "_goldenCardNumText" }.Select(field => Menu.MenuScene.Get<UnityEngine.UI.Text>(breakConfirm, field).text));
            breakConfirm.OnYesClicked();
            scene.Settle();
            Assert.False(breakConfirm.IsOpen);
            // Second break: three are owned and the deck holds three, so the break would take a
            // copy out of the deck.
            Assert.True(transition.ConfirmSellCard(soldier));
            // The warning opens first; its Yes only closes it, and the break itself still needs
            // the confirm window's Yes below.
            var alert = scene.Controller.GetComponentInChildren<CardListBreakAlertModalWindow>(true);
            Assert.True(alert.IsOpen);
            alert.OnYesClicked();
            Assert.False(alert.IsOpen);
            // The confirm window opened at the first break is the one used again here.
            breakConfirm.OnYesClicked();
            scene.Settle();
            // The sale's toast shows the count.
            Assert.Contains("1", Menu.MenuScene.Get<UnityEngine.UI.Text>(scene.Controller.GetComponentInChildren<CardListBreakToastWindow>(true), "_cardSellNumText").text);

            ServerSession.LoadPlayerData();
            // 4 − 2 = 2 Soldiers owned.
            Assert.Equal(2, new UserCardPossessionRepository().CreateByCardId(DeckMasterData.Soldier).Num);
            // 50 − 40 + 2 × 10 = 30 dust, since each broken Soldier gives back 10.
            Assert.Equal(50 - DeckMasterData.SoldierBuy + 2 * DeckMasterData.SoldierSell, new UserProfileRepository().CreateSingleOrDefault().DustNum);
            // The deck lost one Soldier: 3 − 1 = 2 cards.
            Assert.Equal(2, new UserDeckRepository().CreateById(1).CardIds.Length);
            _AssertNoErrors();
        }

        [Fact]
        public void CardList_DetailOpenedAgainAfterClosing_StillShowsMakeAndBreak()
        {
            // One Soldier and 50 dust, enough for the make tool to have something to offer.
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 1 } }, 50);
            scene.Transition.ShowCardList();
            scene.Settle();
            // This search has no true argument on the inner call, so only active tiles are
            // matched.
            var tile = scene.Controller.GetComponentInChildren<Mana.GameComponent.Deck.UI.CardList.CardListDeckCardContainerList>(true)
                .GetComponentsInChildren<Mana.GameComponent.Deck.UI.CardList.CardListDeckCardContainer>()
                .First(container => container.CardInfo != null && container.CardInfo.ID == DeckMasterData.Soldier);

            // Tapped, closed, tapped again: the make and break tools are there the second time too.
            tile.OnClicked();
            var cardDetail = scene.Controller.GetComponentInChildren<CardDetailModalWindow>(true);
            // Frames run after Hide so the window finishes closing before the second tap.
            cardDetail.Hide();
            scene.Settle();
            tile.OnClicked();
            // The same window object is checked after the second tap, so this test covers a window
            // being reused.
            Assert.True(cardDetail.IsOpen);
            // activeInHierarchy, not activeSelf: the tool counts as shown only if every parent
            // above it is active too.
            Assert.True(cardDetail.GetComponentInChildren<CraftToolUI>(true).gameObject.activeInHierarchy);
            _AssertNoErrors();
        }

        [Fact]
        public void DeleteDeck_NoKeepsIt_YesAfterTheConfirm_GoneFromTheServerAndTheList()
        {
            // Two decks of one card each, with different ids, so the list shows which one is gone.
            var first = new UserDeck(1, "first", DeckMasterData.Alliance, DeckMasterData.Guardian, new List<uint> { DeckMasterData.Soldier }, "2026/12/01 00:00:00");
            var second = new UserDeck(2, "second", DeckMasterData.Alliance, DeckMasterData.Guardian, new List<uint> { DeckMasterData.Giant }, "2026/12/02 00:00:00");
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 1 }, { DeckMasterData.Giant, 1 } }, 0, first, second);
            var transition = scene.Transition;
            transition.ShowDeckSelect();
            Assert.Equal(2, transition.UserDeckList.Count);

            // The first deck's delete button: No on the confirm keeps it; asked again, Yes deletes it.
            var firstFrame = scene.Controller.GetComponentsInChildren<DeckBaseContainer>(true).First(frame => frame.GetDeck() != null && frame.GetDeck().ID == 1);
            // The frame's reset button is the delete; it opens the confirm window.
            firstFrame.OnResetClicked();
            var confirm = scene.Controller.GetComponentInChildren<DeckResetConfirmModalWindow>(true);
            Assert.True(confirm.IsOpen);
            confirm.ClickNoButton();
            scene.Settle();
            // No leaves both decks in the list.
            Assert.Equal(2, transition.UserDeckList.Count);
            firstFrame.OnResetClicked();
            // Yes on the window opened by the second press deletes the first deck.
            confirm.ClickYesButton();
            scene.Settle();

            // The scene's list keeps only deck 2.
            Assert.Equal(new uint[] { 2 }, transition.UserDeckList.Select(deck => deck.ID).ToArray());
            ServerSession.LoadPlayerData();
            // Reloaded from the server: deck 2 is the only deck stored.
            Assert.Equal(new uint[] { 2 }, new UserDeckRepository().CreateAll().Select(deck => deck.ID).ToArray());
            _AssertNoErrors();
        }

        [Fact]
        public void Recipe_DetailShowsItsCards_ShortCardsSaid_OwnedRecipeBecomesANewDeck()
        {
            // Dust is exactly one Soldier's buy cost, so making the second Soldier below leaves
            // none.
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 1 }, { DeckMasterData.Giant, 1 } }, DeckMasterData.SoldierBuy);
            var transition = scene.Transition;
            scene.Controller.GetComponentInChildren<Mana.GameComponent.Deck.UI.Landing.DeckLandingContainer>(true).OnDeckRecipeButtonClicked();
            Assert.Equal(DisplayState.DeckRecipeList, transition.CurrentDisplayState);
            // DeckRecipeMaster holds one row, so Single finds exactly that recipe; the recipe is
            // read from the service, not from the screen.
            var recipe = scene.Controller.ServiceManager.DeckRecipeService.CreateAllDeckRecipe().Single();
            scene.Settle();
            // The recipe list shows the one recipe of the open tab.
            var recipes = scene.Controller.GetComponentInChildren<DeckRecipeContainer>(true);
            // The open tab shows the one recipe, matched by id.
            Assert.Equal(new uint[] { DeckMasterData.Recipe }, recipes.GetCurrentAllDeckReicpeBaseContainer().Select(container => container.DeckRecipe.DeckRecipeModel.ID).ToArray());

            // The recipe's detail button shows its cards; its close button leaves it, and the list shows the recipe again.
            recipes.GetCurrentAllDeckReicpeBaseContainer().Single().OnDeckRecipeDetailClicked();
            scene.Settle();
            Assert.Equal(DisplayState.DeckRecipeDetail, transition.CurrentDisplayState);
            var cards = recipes.GetComponentsInChildren<DeckRecipeDeckCardContainer>();
            // The recipe's statuses 101, 101 and 102 are one Soldier tile and one Giant tile, a
            // tile for each card.
            Assert.Equal(new uint[] { DeckMasterData.Soldier, DeckMasterData.Giant }, cards.Select(card => card.CardInfo.ID).OrderBy(id => id).ToArray());
            // A card of it tapped: its detail window.
            cards.Single(card => card.CardInfo.ID == DeckMasterData.Giant).OnClicked();
            var cardDetail = scene.Controller.GetComponentInChildren<CardDetailModalWindow>(true);
            Assert.True(cardDetail.IsOpen);
            // The detail shows the Giant's count in the recipe, which is one.
            Assert.Equal("1枚", Menu.MenuScene.Get<UnityEngine.UI.Text>(cardDetail, "_cardNumIconText").text);
            cardDetail.Hide();
            recipes.GetCurrentAllDeckReicpeBaseContainer().Single().OnDeckRecipeDetailClicked();
            scene.Settle();
            Assert.Equal(DisplayState.DeckRecipeList, transition.CurrentDisplayState);
            Assert.Equal(new uint[] { DeckMasterData.Recipe }, recipes.GetCurrentAllDeckReicpeBaseContainer().Select(container => container.DeckRecipe.DeckRecipeModel.ID).ToArray());

            // The footer's search: the recipe search window shows its sort target (the alliance) on; another alliance's
            // toggle finds no recipe, and OK shows the list so filtered.
            scene.Controller.GetComponentInChildren<Mana.GameComponent.Deck.UI.Main.DeckMainFooter>(true).ClickSearchButton();
            var search = scene.Controller.GetComponentInChildren<RecipeSearchModalWindow>(true);
            Assert.True(search.IsOpen);
            // The search window's sort toggles are read from its private list field; exactly one
            // is expected on.
            var sortTargets = Menu.MenuScene.Get<List<UnityEngine.UI.Toggle>>(search, "_sortTargetToggleList");
            Assert.Equal(UserRecipeSearchCondition.SortTargetType.Alliance, sortTargets.Single(toggle => toggle.isOn)
                .GetComponent<Mana.GameComponent.Deck.UI.Modal.SearchRecipeCondition.SortTargetSelector>().SortTargetType);
            // Any alliance selector whose id differs from Alliance: the one recipe belongs to
            // Alliance, so this filter matches none.
            search.SwitchAllianceFilter(search.GetComponentsInChildren<Mana.GameComponent.Deck.UI.Modal.SearchCondition.AllianceSelector>(true)
                .First(selector => selector.AllianceId != DeckMasterData.Alliance));
            // The window's count of matches, before OK, is zero.
            Assert.Equal("0", Menu.MenuScene.Get<UnityEngine.UI.Text>(search, "_searchedCardNumText").text);
            search.OnOkButtonClicked();
            scene.Settle();
            // After OK the list applies the filter and shows no recipe.
            Assert.Empty(recipes.GetCurrentAllDeckReicpeBaseContainer());

            // The recipe takes two Soldiers; one is owned.
            Assert.False(transition.ConfirmUseRecipe(recipe));
            Assert.True(scene.Controller.GetComponentInChildren<RecipeCardShortModalWindow>(true).IsOpen);

            // The second Soldier made from dust; then the recipe goes into a deck: none exists, so a new one.
            Assert.True(transition.ConfirmBuyCard(CardInfo.Create(DeckMasterData.Soldier)));
            scene.Controller.GetComponentInChildren<CardListCreateConfirmModalWindow>(true).OnYesClicked();
            scene.Settle();
            // With two Soldiers and a Giant owned, the recipe can be used.
            Assert.True(transition.ConfirmUseRecipe(recipe));
            var setDeck = scene.Controller.GetComponentInChildren<RecipeSetDeckModalWindow>(true);
            // The player has no deck, so Yes makes a new deck from the recipe.
            setDeck.OnYesClicked();
            scene.Settle();
            Assert.False(setDeck.IsOpen);

            ServerSession.LoadPlayerData();
            // Single: the player had no decks, so exactly one now exists.
            var deck = new UserDeckRepository().CreateAll().Single();
            // The new deck takes the recipe's GuardianId.
            Assert.Equal(DeckMasterData.Guardian, deck.GuardianId);
            // The recipe's statuses 101, 101, 102 stored as the cards Soldier, Soldier, Giant.
            Assert.Equal(new uint[] { DeckMasterData.Soldier, DeckMasterData.Soldier, DeckMasterData.Giant }, deck.CardIds.OrderBy(id => id).ToArray());
            _AssertNoErrors();
        }


        [Fact]
        public void DeckCode_FullDeckPublished_CodeReadsBackAsTheDeck_ShortDeckHasNoPublishButton()
        {
            // The full deck is thirty cards; the short one is two.
            var full = new UserDeck(1, "full", DeckMasterData.Alliance, DeckMasterData.Guardian, DeckMasterData.FullDeckCards(), "2026/12/02 00:00:00");
            var shortDeck = new UserDeck(2, "short", DeckMasterData.Alliance, DeckMasterData.Guardian,
                new List<uint> { DeckMasterData.Soldier, DeckMasterData.Giant }, "2026/12/01 00:00:00");
            // The deck code web API's address and key are master data.
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 3 }, { DeckMasterData.Giant, 1 } }, 0,
                new[] { DeckMasterData.DeckCodeApi("https://deckcode.example", "key") }, full, shortDeck);
            scene.Transition.ShowDeckSelect();
            scene.Settle();
            var frames = scene.Controller.GetComponentsInChildren<DeckBaseContainer>(true).Where(frame => frame.GetDeck() != null).ToList();
            Assert.Equal(2, frames.Count);

            // The short deck's frame offers no publish button; the full one's does, and its tap gets a code.
            var publishButton = typeof(DeckBaseContainer).GetField("_publishDeckCodeButtonContainer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // The two-card deck's publish button is hidden.
            Assert.False(((GameObject)publishButton.GetValue(frames.Single(frame => frame.GetDeck().ID == 2))).activeSelf);
            var fullFrame = frames.Single(frame => frame.GetDeck().ID == 1);
            Assert.True(((GameObject)publishButton.GetValue(fullFrame)).activeSelf);
            fullFrame.OnPublishDeckCodeButtonClicked();
            // Up to ten frames for the publish request to set the code.
            EngineLoop.RunUntil(() => scene.Transition.LastPublishedDeckCode != null, 10);
            string code = scene.Transition.LastPublishedDeckCode;
            // If no code came, the message joins every exception the engine loop caught.
            Assert.False(string.IsNullOrEmpty(code), string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            // The player is shown it.
            var shown = scene.Controller.GetComponentInChildren<Mana.GameComponent.Common.UI.CommonModalWindow>(true);
            Assert.True(shown.IsOpen);
            // The window's body text is the code exactly.
            Assert.Equal(code, Menu.MenuScene.Get<UnityEngine.UI.Text>(shown, "_bodyText").text);

            // The code stands for that deck: read back, it is the deck's guardian and cards.
            var recipe = ServerSession.Wait(Mana.Model.DeckCode.DeckCodeHelper.GetDeckInfoByDeckCode(code));
            Assert.Equal(DeckMasterData.Guardian, recipe.GuardianId);
            // A card's status id is its card id divided by ten, as Tables builds them (Soldier
            // 1010 to 101, filler 1100 to 110); both lists are sorted, so order is ignored.
            Assert.Equal(full.CardIdList.Select(id => id / 10).OrderBy(id => id), recipe.CardStatusIds.OrderBy(id => id));
            _AssertNoErrors();
        }

        [Fact]
        public void EditThenCancel_StoredDeckKept()
        {
            // Every deck slot is filled, so the last check shows the cancel neither added nor
            // dropped a deck.
            var decks = Enumerable.Range(1, Mana.Model.Config.MAX_DECK_NUM)
                .Select(id => new UserDeck((uint)id, "deck " + id, DeckMasterData.Alliance, DeckMasterData.Guardian,
                    new List<uint> { DeckMasterData.Soldier, DeckMasterData.Giant }, "2026/12/01 00:00:00"))
                .ToArray();
            // Two Soldiers owned, so a second Soldier can go into deck 1.
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 2 }, { DeckMasterData.Giant, 1 } }, 0, decks);
            var transition = scene.Transition;
            transition.ShowDeckSelect();

            // An existing deck edited, then the edit cancelled after the confirm: the stored deck stays as it was.
            transition.EditDeck(1);
            scene.Settle();
            Assert.Equal(DisplayState.DeckEdit, transition.CurrentDisplayState);
            // Giant out, Soldier in: the copy being edited holds two Soldiers.
            Assert.True(transition.RemoveCard(CardInfo.Create(DeckMasterData.Giant)));
            Assert.True(transition.AddCard(CardInfo.Create(DeckMasterData.Soldier)));
            // Cancelling an edit asks first; the window opens.
            transition.ConfirmCancelEdit();
            var cancel = scene.Controller.GetComponentInChildren<DeckEditCancelConfirmModalWindow>(true);
            Assert.True(cancel.IsOpen);
            cancel.ClickYesButton();
            scene.Settle();
            Assert.Equal(DisplayState.DeckSelect, transition.CurrentDisplayState);
            // The deck in the scene's list keeps its cards and their order, Soldier then Giant.
            Assert.Equal(new uint[] { DeckMasterData.Soldier, DeckMasterData.Giant },
                transition.UserDeckList.Single(deck => deck.ID == 1).CardIdList.ToArray());
            ServerSession.LoadPlayerData();
            // The stored deck is unchanged as well.
            Assert.Equal(new uint[] { DeckMasterData.Soldier, DeckMasterData.Giant }, new UserDeckRepository().CreateById(1).CardIds);
            // No deck was added or removed.
            Assert.Equal(Mana.Model.Config.MAX_DECK_NUM, new UserDeckRepository().CreateAll().Count);
            _AssertNoErrors();
        }

        [Fact]
        public void EditCancelledThenAnotherDeckEdited_ItsListShowsOnlyItsOwnCards()
        {
            // Two one-card decks whose cards differ, so cards left over from deck 1 would show in
            // deck 2's list.
            var soldiers = new UserDeck(1, "soldiers", DeckMasterData.Alliance, DeckMasterData.Guardian, new List<uint> { DeckMasterData.Soldier }, "2026/12/01 00:00:00");
            var giants = new UserDeck(2, "giants", DeckMasterData.Alliance, DeckMasterData.Guardian, new List<uint> { DeckMasterData.Giant }, "2026/12/02 00:00:00");
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 1 }, { DeckMasterData.Giant, 1 } }, 0, soldiers, giants);
            var transition = scene.Transition;
            transition.ShowDeckSelect();
            transition.EditDeck(1);
            scene.Settle();
            // The edit is cancelled with no changes made.
            transition.ConfirmCancelEdit();
            scene.Controller.GetComponentInChildren<DeckEditCancelConfirmModalWindow>(true).ClickYesButton();
            scene.Settle();

            transition.EditDeck(2);
            scene.Settle();
            Assert.Equal(DisplayState.DeckEdit, transition.CurrentDisplayState);
            // Only the thumbnails of deck 2's one Giant are shown, none from the cancelled edit of
            // deck 1.
            Assert.Equal(new uint[] { DeckMasterData.Giant }, scene.Controller.GetComponentInChildren<Mana.GameComponent.Deck.UI.DeckEdit.CardThumbnailScrollViewContainer>(true)
                .GetComponentsInChildren<Mana.GameComponent.Deck.UI.DeckEdit.CardThumbnail>().Select(thumbnail => thumbnail.CardInfo.ID).ToArray());
            _AssertNoErrors();
        }

        [Fact]
        public void GuardianChangedWhileEditing_ItsOwnCardThenAllowed_SavedWithTheNewGuardian()
        {
            var deck = new UserDeck(1, "mine", DeckMasterData.Alliance, DeckMasterData.Guardian, new List<uint> { DeckMasterData.Soldier }, "2026/12/01 00:00:00");
            // The player owns the GuardianOnly card; the deck's guardian is Guardian.
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 1 }, { DeckMasterData.GuardianOnly, 1 } }, 0, deck);
            var transition = scene.Transition;
            transition.ShowDeckSelect();
            transition.EditDeck(1);
            scene.Settle();
            var guardianOnly = CardInfo.Create(DeckMasterData.GuardianOnly);
            // Refused while the deck's guardian is Guardian.
            Assert.False(transition.AddCard(guardianOnly));

            // The guardian button of the deck being edited, then the other guardian chosen.
            var entry = scene.Controller.GetComponentsInChildren<DeckBaseContainer>(true).First(container => container.GetDeck() != null && container.GetDeck().ID == 1);
            // The guardian button on the frame of the deck being edited opens the guardian screen.
            entry.OnGuardianClicked();
            Assert.Equal(DisplayState.GuardianDetail, transition.CurrentDisplayState);
            transition.SelectGuardian(DeckMasterData.OtherGuardian);
            scene.Settle();
            // Choosing a guardian returns to the same edit.
            Assert.Equal(DisplayState.DeckEdit, transition.CurrentDisplayState);
            // With OtherGuardian chosen, the card's ValidDeckGuardianId matches and it goes in.
            Assert.True(transition.AddCard(guardianOnly));

            // Two cards are short of a full deck, so the save opens the illegal-deck window, and
            // its Yes saves as it is.
            transition.SaveDeck();
            scene.Controller.GetComponentInChildren<DeckIllegalModalWindow>(true).ClickYesButton();
            scene.Settle();
            ServerSession.LoadPlayerData();
            var saved = new UserDeckRepository().CreateById(1);
            // The new guardian is saved with the deck.
            Assert.Equal(DeckMasterData.OtherGuardian, saved.GuardianId);
            // Sorted, the saved cards are the original Soldier and the added GuardianOnly.
            Assert.Equal(new uint[] { DeckMasterData.Soldier, DeckMasterData.GuardianOnly }, saved.CardIds.OrderBy(id => id).ToArray());
            _AssertNoErrors();
        }
    }
}
