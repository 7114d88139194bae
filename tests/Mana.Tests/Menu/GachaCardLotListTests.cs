using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Gacha;
using Mana.GameComponent.Gacha.Controller;
using Mana.GameComponent.Gacha.UI;
using Mana.Model.Card;
using Mana.Scene;
using Mana.Start;
using Mana.Tests.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The gacha's card lot list: from the showcase through the paid gacha's detail to the list of the cards the
    /// gacha gives, read from the server's item sets and shown by rarity tab, assured lot first.
    /// </summary>
    public class GachaCardLotListTests : System.IDisposable
    {
        private const uint _Common = 3020;
        private const uint _Rare = 3030;
        private const uint _Epic = 3040;
        private const uint _Legendary = 3050;
        private const uint _Legendary2 = 3051;

        public void Dispose()
        {
            Mana.Service.Sakasho.Payment.SakashoGetProductsProcess.ResetProcessCache();
        }

        /// <summary>
        /// The card master with a card of each rarity from common to legendary added, given to the server stand-in and
        /// read by the title's master data step.
        /// </summary>
        private static void AddGachaCards()
        {
            var statuses = TeldaRel.Transaction.Dao.GetInstance<CardStatusMaster>().ToDict();
            var cards = TeldaRel.Transaction.Dao.GetInstance<CardMaster>().ToDict();
            foreach (var (id, rarity) in new[] { (_Common, 2L), (_Rare, 3L), (_Epic, 4L), (_Legendary, 5L), (_Legendary2, 5L) })
            {
                statuses[id.ToString()] = Row(("ID", (long)id), ("AllianceId", 1L), ("Rarity", rarity), ("MaxNumInDeck", 3L), ("Power", 2L), ("Toughness", 2L),
                    ("Cost", 2L), ("Element", 0L), ("CardType", (long)CardType.Creature), ("TribeId", 1L), ("SkillId1", 0L));
                cards[id.ToString()] = Row(("ID", (long)id), ("CardStatusId", (long)id), ("IsGolden", false), ("ReleaseDate", "2017/01/01 00:00:00"));
            }
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[] { new CardStatusMaster(statuses), new CardMaster(cards) });
            ServerSession.LoadMasters();
        }

        private static Dictionary<string, object> Item(uint cardId, long weight)
        {
            return new Dictionary<string, object> { ["value"] = (long)cardId, ["weight"] = weight, ["group_key"] = "rarity_" + CardInfo.Create(cardId).Rarity };
        }

        private static string Errors()
        {
            return string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString()));
        }

        /// <summary>The cards the list shows (its rows under the scroll view), in order, with the chance each row shows.</summary>
        private static List<(string Name, string Lot)> Rows(Transform scrollParent)
        {
            var rows = new List<(string Name, string Lot)>();
            for (int i = 0; i < scrollParent.childCount; i++)
            {
                var row = scrollParent.GetChild(i).GetComponent<CardLotListContainer>();
                if (row != null && row.gameObject.activeSelf)
                {
                    rows.Add((MenuScene.Get<Text>(row, "_name").text, MenuScene.Get<Text>(row, "_lot").text));
                }
            }
            return rows;
        }

        [Fact]
        public void CardLotList_ShowsTheServersLotsByRarityTab_AssuredFirst()
        {
            MenuScene.NewPlayer();
            AddGachaCards();
            GachaSceneTests.GachaMaster(3);
            // The server sells gacha 3 for gems; its item sets list what the normal and the assured lots give.
            SakashoServer.Products.Add(GachaSceneTests.Product(31, 100, 300, 3));
            SakashoServer.ItemSetRecords["gacha_3_normal"] = new List<Dictionary<string, object>>
            {
                Item(_Common, 70), Item(_Rare, 20), Item(_Epic, 6), Item(_Legendary, 3), Item(_Legendary2, 1),
            };
            SakashoServer.ItemSetRecords["gacha_3_assurance"] = new List<Dictionary<string, object>>
            {
                Item(_Rare, 80), Item(_Epic, 15), Item(_Legendary, 5),
            };

            var stateMachine = GachaSceneTests.StartGachaScene();
            Assert.True(EngineLoop.Exceptions.Count == 0, Errors());
            var controller = SceneSingleton<GachaSceneController>.Instance.GachaCardLotListController;
            var container = MenuScene.Get<GachaCardLotListContainer>(controller, "_gachaCardLotListContainer");
            var normalOdds = MenuScene.Get<List<Text>>(container, "_normalRarityLotTextList");
            var assuranceOdds = MenuScene.Get<List<Text>>(container, "_assuranceRarityLotTextList");
            // The banner's tap opens the gacha's detail; its card list button opens the list.
            stateMachine.GetComponent<GachaStateShowcase>().OnClickBanner(3);
            EngineLoop.RunUntil(() => stateMachine.CurrentState.StateName == "GemDetail" && stateMachine.GetComponent<GachaRoot>().IsActive(), 60);
            Assert.True(EngineLoop.Exceptions.Count == 0, Errors());
            UnityEngine.Object.FindObjectOfType<GachaDetailContainer>().OnClickCardLotList();
            EngineLoop.RunUntil(() => stateMachine.CurrentState.StateName == "CardLotList" && stateMachine.GetComponent<GachaRoot>().IsActive(), 60);
            Assert.True(EngineLoop.Exceptions.Count == 0, Errors());
            Assert.Equal("CardLotList", stateMachine.CurrentState.StateName);

            var normalTabs = MenuScene.Get<List<RarityTab>>(controller, "_normalRarityTabList");
            var assuranceTabs = MenuScene.Get<List<RarityTab>>(controller, "_assuranceRarityTabList");
            var scrollParent = MenuScene.Get<Transform>(container, "_cardScrollParent");
            // The assured lot opens on its legendary tab: the legendary card with its chance, each rarity's odds above.
            Assert.Equal(new[] { (CardInfo.Create(_Legendary).Name, "5.000") }, Rows(scrollParent));
            Assert.Equal(new[] { "5.000%", "15.000%", "80.000%" }, assuranceOdds.Select(text => text.text));
            // A tap on the rare tab shows the rare card.
            assuranceTabs[2].OnTabClick();
            EngineLoop.RunFrames(5);
            Assert.True(EngineLoop.Exceptions.Count == 0, Errors());
            Assert.Equal(new[] { false, false, true }, assuranceTabs.Select(tab => tab.IsOn));
            Assert.Equal(new[] { (CardInfo.Create(_Rare).Name, "80.000") }, Rows(scrollParent));
            // The switch to the normal lot (the list's switch button) opens its legendary tab, with both legendary cards; its common tab shows the
            // common card.
            controller.ChangeCardLotList();
            EngineLoop.RunFrames(5);
            Assert.True(EngineLoop.Exceptions.Count == 0, Errors());
            Assert.Equal(new[] { "4.000%", "6.000%", "20.000%", "70.000%" }, normalOdds.Select(text => text.text));
            Assert.Equal(new[] { (CardInfo.Create(_Legendary).Name, "3.000"), (CardInfo.Create(_Legendary2).Name, "1.000") }, Rows(scrollParent));
            normalTabs[3].OnTabClick();
            EngineLoop.RunFrames(5);
            Assert.True(EngineLoop.Exceptions.Count == 0, Errors());
            Assert.Equal(new[] { (CardInfo.Create(_Common).Name, "70.000") }, Rows(scrollParent));
        }
    }
}
