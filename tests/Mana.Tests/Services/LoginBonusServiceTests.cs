using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Service;
using Xunit;

namespace Mana.Tests.Services
{
    public class LoginBonusServiceTests
    {
        private static Dictionary<string, object> Step(long count, string name, long value)
        {
            return new Dictionary<string, object>
            {
                ["required_count"] = count,
                ["items"] = new List<object> { new Dictionary<string, object> { ["name"] = name, ["value"] = value, ["count"] = 1L } },
            };
        }

        [Fact]
        public void LoginBonus_OneLoginADayCountsAndGivesTheStepItems()
        {
            ServerSession.NewPlayer();
            SakashoServer.Now = new DateTime(2026, 12, 13, 1, 0, 0, DateTimeKind.Utc);
            SakashoServer.LoginBonuses.Add(new Dictionary<string, object>
            {
                ["id"] = 7L, ["name"] = "Welcome", ["name_for_apis"] = "welcome",
                ["bonuses"] = new List<object> { Step(1, "Dust", 100), Step(2, "Card", 1010) },
            });

            var ids = ServerSession.Wait(new SakashoGetLoginBonusProcess().StartProcess(1, SakashoGetLoginBonusProcess.MaxItemCount))
                .EntryList.Select(bonus => bonus.ID).ToArray();
            Assert.Equal(new[] { 7 }, ids);
            Assert.True(ServerSession.Wait(new SakashoGetLoginBonusStatusProcess().StartProcess(ids)).EntryList.Single().CanReceiveNext);

            var first = ServerSession.Wait(new SakashoIncrementLoginCountProcess().StartProcess(ids)).EntryList.Single();
            Assert.Equal(1, first.Count);
            Assert.Equal("Dust", first.ItemList.Single().Name);

            // The same day again: the server refuses, as the main menu expects.
            var again = Assert.Throws<TeldaRel.Transaction.SakashoException>(() => ServerSession.Wait(new SakashoIncrementLoginCountProcess().StartProcess(ids)));
            Assert.Equal(SakashoErrorId.IncrementLoginCountCountInvalidError, again.ErrorId);

            SakashoServer.Now = SakashoServer.Now.AddDays(1);
            var second = ServerSession.Wait(new SakashoIncrementLoginCountProcess().StartProcess(ids)).EntryList.Single();
            Assert.Equal(2, second.Count);
            Assert.Equal(1010, second.ItemList.Single().Value);

            var record = ServerSession.Wait(new SakashoGetLoginBonusRecordProcess().StartProcess(7, true, 1, SakashoGetLoginBonusRecordProcess.MaxItemCount));
            Assert.Equal("Welcome", record.Name);
            Assert.Equal(2, record.MaxCount);
            Assert.Equal(new[] { 1, 2 }, record.EntryList.Select(step => step.RequiredCount));
            Assert.Equal(2, SakashoServer.Inventories.Count);
        }

        [Fact]
        public void PresentBox_ItemsAreReceivedWithThePlayerDataInOneCommit()
        {
            PlayerServiceTests.NewInitializedPlayer();
            SakashoInventory.Give(SakashoLoginSetting.PlayerId, "login_bonus", "Dust", 0, 70);
            SakashoInventory.Give(SakashoLoginSetting.PlayerId, "purchased", "PowerGem", 100, 5);

            var types = new[] { SakashoGetInventoriesProcess.InventoryType.GivenAsLoginBonus, SakashoGetInventoriesProcess.InventoryType.Purchased };
            var page = ServerSession.Wait(new SakashoGetInventoriesProcess().StartProcess(1, 20, types));
            Assert.Equal(new[] { "Dust", "PowerGem" }, page.EntryList.Select(item => item.ItemName));
            Assert.Equal(0, page.NextId);

            var dust = page.EntryList[0];
            var tx = new MIDEFEN.Repository.StorableInventoryTransaction();
            new UserProfileService().GiveDust(dust.ItemCount, tx);
            tx.Register(new[] { dust.ID });
            ServerSession.Wait(tx.Commit());
            var gems = ServerSession.Wait(new SakashoReceiveVirtualCurrencyFromInventoryProcess().StartProcess(new[] { page.EntryList[1].ID }));
            Assert.Equal(5, gems.EntryList.Single().Total);

            ServerSession.LoadPlayerData();
            Assert.Equal(70, new UserProfileService().GetUserProfileModel().DustNum);
            Assert.Empty(ServerSession.Wait(new SakashoGetInventoriesProcess().StartProcess(1, 20, types)).EntryList);
            // Receiving an item twice is refused by the server.
            var twice = Assert.Throws<TeldaRel.Transaction.SakashoException>(() =>
                ServerSession.Wait(new SakashoReceiveVirtualCurrencyFromInventoryProcess().StartProcess(new[] { page.EntryList[1].ID })));
            Assert.Equal(SakashoErrorId.NotRegisteredData, twice.ErrorId);
        }
    }
}
