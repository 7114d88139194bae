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
        public void Deck_SaveBuySellDelete_AsTheDeckScreenCallsThem()
        {
            PlayerServiceTests.NewInitializedPlayer();
            var profileService = new UserProfileService();
            var possession = new CardPossessionService();
            var decks = new DeckService();

            // Buy a Soldier with dust the player got first.
            var tx = new StorableDaoTransaction();
            profileService.GiveDust(100, tx);
            new BuyCardService(CardInfo.Create(BattleMasterData.Soldier), profileService, possession).Execute(tx);
            ServerSession.Wait(tx.Commit());
            Assert.Equal(100 - ServicesMasterData.SoldierBuyDust, profileService.GetUserProfileModel().DustNum);
            Assert.Equal(3, new UserCardPossessionRepository().CreateByCardId(BattleMasterData.Soldier).Num);

            // Save the deck with the third Soldier: the deck-save mission is cleared in the same transaction.
            var deck = decks.CreateAllUserDeckList().Single();
            deck.AddCardId(BattleMasterData.Soldier);
            tx = new StorableDaoTransaction();
            new SaveDeckService(deck, decks).Execute(tx);
            ServerSession.Wait(tx.Commit());

            ServerSession.LoadPlayerData();
            ServicesMasterData.InitializeMissions();
            Assert.Equal(3, new DeckService().CreateAllUserDeckList().Single().GetCardNumByCardId(BattleMasterData.Soldier));
            var mission = GameSingleton<MissionManager>.Instance.UserMissionCollection.Entities.Single();
            Assert.True(mission.IsClear());

            // Sell two Soldiers: dust back, and the deck loses the Soldiers the player no longer owns.
            profileService = new UserProfileService();
            possession = new CardPossessionService();
            decks = new DeckService();
            var soldier = CardInfo.Create(BattleMasterData.Soldier);
            tx = new StorableDaoTransaction();
            new SellCardService(new List<CardInfo> { soldier, soldier }, profileService, possession, decks).Execute(tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            Assert.Equal(60 + 2 * ServicesMasterData.SoldierSellDust, new UserProfileService().GetUserProfileModel().DustNum);
            Assert.Equal(1, new UserCardPossessionRepository().CreateByCardId(BattleMasterData.Soldier).Num);
            var sold = new DeckService().CreateAllUserDeckList().Single();
            Assert.Equal(1, sold.GetCardNumByCardId(BattleMasterData.Soldier));

            // Delete the deck.
            decks = new DeckService();
            tx = new StorableDaoTransaction();
            new DeleteDeckService(sold, decks).Execute(tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            Assert.Empty(new DeckService().CreateAllUserDeckList());
        }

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

            ServerSession.LoadPlayerData();
            Assert.Equal(0, new UserProfileService().GetUserProfileModel().DustNum);
        }
    }
}
