/*
 * Sells a Bolt, which the new player does not own (the initial cards are two Soldiers and a
 * Giant), and expects an error naming its id. The test never commits the transaction, and a fresh
 * read from the server still shows the new player's zero dust.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.Model.Card;
using Mana.Repository.PlayerData;
using Mana.Scene.Mission.Manager;
using Mana.Service;
using Mana.Service.Deck;
using Mana.Service.Deck.Logic;
using Mana.Tests.Battle;
using MIDEFEN.Repository;
using Xunit;

namespace Mana.Tests.Services
{
    public class DeckServiceTests
    {
        [Fact]
        public void Deck_SellingACardNotOwned_IsRefusedAndNothingIsSaved()
        {
            PlayerServiceTests.NewInitializedPlayer();
            var profileService = new UserProfileService();
            var tx = new StorableDaoTransaction();
            var bolt = CardInfo.Create(BattleMasterData.Bolt);
            var error = Assert.Throws<System.Exception>(() =>
                new SellCardService(new List<CardInfo> { bolt }, profileService, new CardPossessionService(), new DeckService()).Execute(tx));
            Assert.Contains(BattleMasterData.Bolt.ToString(), error.Message);

            // Reading the tables back shows only what reached the server, not what the service may
            // have set in memory.
            ServerSession.LoadPlayerData();
            Assert.Equal(0, new UserProfileService().GetUserProfileModel().DustNum);
        }
    }
}
