using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Repository.PlayerData;
using Mana.Tests.Services;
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
        private static DeckScene _StartScene(IDictionary<uint, int> cards, int dust, params UserDeck[] decks)
        {
            ServerSession.NewPlayer();
            DeckMasterData.Load();
            DeckMasterData.GivePlayer(cards, dust, decks);
            var scene = DeckScene.Start();
            Assert.True(scene.StateMachine.CurrentState.StateName == "main", "the scene stopped in " + scene.StateMachine.CurrentState.StateName + ": " + string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            return scene;
        }

        /// <summary>
        /// Nothing went wrong on the frames the scene ran, but for fades of a canvas group the card thumbnail list never
        /// sets (DOTween's safe mode only logs those; the stand-in reports them).
        /// </summary>
        private static void _AssertNoErrors()
        {
            var errors = EngineLoop.Exceptions.Where(e => !(e is System.NullReferenceException && e.StackTrace.Contains("DG.Tweening.ShortcutExtensions"))).ToList();
            Assert.True(errors.Count == 0, string.Join("\n", errors.Select(e => e.ToString())));
        }

        [Fact]
        public void NewDeck_AddAndRemoveCardsUnderTheRules_SaveKeepsItOnTheServer()
        {
            var scene = _StartScene(new Dictionary<uint, int> { { DeckMasterData.Soldier, 3 }, { DeckMasterData.Giant, 2 }, { DeckMasterData.Legend, 2 }, { DeckMasterData.GuardianOnly, 1 } }, 0);
            var transition = scene.Transition;
            Assert.Equal(DisplayState.DeckLanding, transition.CurrentDisplayState);

            transition.ShowDeckSelect();
            Assert.Empty(transition.UserDeckList);
            transition.StartNewDeck();
            Assert.Equal(DisplayState.AllianceSelection, transition.CurrentDisplayState);
            transition.SelectAlliance(DeckMasterData.Alliance);
            Assert.Equal(DisplayState.GuardianDetail, transition.CurrentDisplayState);
            transition.SelectGuardian(DeckMasterData.Guardian);
            scene.Settle();
            Assert.Equal(DisplayState.DeckEditForNew, transition.CurrentDisplayState);

            var soldier = CardInfo.Create(DeckMasterData.Soldier);
            var legend = CardInfo.Create(DeckMasterData.Legend);
            var guardianOnly = CardInfo.Create(DeckMasterData.GuardianOnly);
            Assert.True(transition.AddCard(soldier));
            Assert.True(transition.AddCard(soldier));
            Assert.True(transition.AddCard(soldier));
            Assert.False(transition.AddCard(soldier));          // three are owned and in the deck
            Assert.True(transition.AddCard(legend));
            Assert.False(transition.AddCard(legend));           // at most one of it in a deck, though two are owned
            Assert.False(transition.AddCard(guardianOnly));     // only another guardian's deck may hold it
            Assert.True(transition.RemoveCard(soldier));
            Assert.False(transition.RemoveCard(CardInfo.Create(DeckMasterData.Giant)));   // none in the deck
            Assert.Equal(new uint[] { DeckMasterData.Soldier, DeckMasterData.Soldier, DeckMasterData.Legend }, transition.EditingDeck.CardIdList.OrderBy(id => id).ToArray());

            // Fewer cards than a deck needs: the game asks first, and Yes saves it as it is.
            transition.SaveDeck();
            scene.Settle();
            scene.Controller.GetComponentInChildren<DeckIllegalModalWindow>(true).ClickYesButton();
            scene.Settle();
            Assert.Equal(DisplayState.DeckSelect, transition.CurrentDisplayState);

            ServerSession.LoadPlayerData();
            var saved = new UserDeckRepository().CreateAll().Single();
            Assert.Equal(DeckMasterData.Guardian, saved.GuardianId);
            Assert.Equal(DeckMasterData.Alliance, saved.AllianceId);
            Assert.Equal(new uint[] { DeckMasterData.Soldier, DeckMasterData.Soldier, DeckMasterData.Legend }, saved.CardIds.OrderBy(id => id).ToArray());
            _AssertNoErrors();
        }
    }
}
