using System.Collections.Generic;
using System.Linq;
using Mana.Service.Gacha;
using Xunit;

namespace Mana.Tests.Services
{
    public class GachaServiceTests
    {
        [Fact]
        public void GachaLot_DrawsFromTheServerLotAndReadsItsOdds()
        {
            ServerSession.NewPlayer();
            // The server's lot for product 31: two cards, one of them never drawn (weight 0).
            SakashoServer.Lots[31] = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { ["item_type"] = 1L, ["item_value"] = 1001L, ["item_count"] = 1L, ["weight"] = 1L },
                new Dictionary<string, object> { ["item_type"] = 1L, ["item_value"] = 1002L, ["item_count"] = 1L, ["weight"] = 0L },
            };
            SakashoServer.ItemSetRecords["gacha_3_normal"] = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { ["value"] = 1001L, ["weight"] = 3L, ["group_key"] = "rarity_1" },
                new Dictionary<string, object> { ["value"] = 1002L, ["weight"] = 1L, ["group_key"] = "rarity_2" },
            };

            var items = ServerSession.Wait(new SakashoGetNormalLotItemsProcess().StartProcess(31, 10));
            Assert.Equal(10, items.Count);
            Assert.All(items, item => Assert.Equal(1001, item.ItemValue));

            var record = ServerSession.Wait(new SakashoGetItemSetRecordProcess().StartProcess("gacha_3_normal"));
            Assert.Equal(new uint[] { 1001, 1002 }, record.EntryList.Select(entry => entry.Value));
            Assert.Equal(new[] { "rarity_1", "rarity_2" }, record.GroupKeys);
            Assert.Equal("75.000%", record.ProbabilityFor("rarity_1", true));
            Assert.Equal("25.000", record.EntryList[1].Probability);
        }
    }
}
