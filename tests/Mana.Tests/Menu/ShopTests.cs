using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Purchase;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.MainMenu.UI;
using Mana.GameComponent.Tutorial;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Purchase;
using MIDEFEN.Repository;
using Mana.Tests.Services;
using UnityEngine;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The main menu's gem shop (PowerGemPurchaseController): the product list from the master's item sets the server
    /// sells, a row's buy through the age window and the confirm, answered by the store stand-in.
    /// </summary>
    public class ShopTests : System.IDisposable
    {
        public ShopTests()
        {
            MainMenuSceneTests.NewDevice();
            AgeZoneService.ResetProcessCache();
        }

        public void Dispose()
        {
            MainMenuSceneTests.LeaveScene();
            AgeZoneService.ResetProcessCache();
        }

        [Fact]
        public void GemShop_ListsARowPerProduct_ABuyGoesThroughAgeAndConfirm_UnpaidTheBalanceStays()
        {
            MenuScene.NewPlayer();
            MainMenuSceneTests.LoadMenuMasters();
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            // Purchases open; two gem packs on sale (the second for the first purchase only), a third item set the
            // server does not sell.
            var various = new ArrayList(new VariousRepository().CreateAll().Select(m => Row(("ID", (long)m.ID), ("Key", m.Key), ("Value", m.Value))).ToList());
            various.Add(Row(("ID", 101L), ("Key", "DENIED_ACCESS_PURCHASE"), ("Value", "NO")));
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[]
            {
                new VariousMaster(various),
                new ProductItemSetMaster(new ArrayList
                {
                    Row(("ID", 1L), ("LabelId", 11L), ("DispOrder", 1L), ("AmountInSet", 10L), ("ImageId", 1L), ("IsPurchasable", "True")),
                    Row(("ID", 2L), ("LabelId", 12L), ("DispOrder", 2L), ("AmountInSet", 60L), ("ImageId", 2L), ("IsPurchasable", "True"), ("IsFirstTimeOnly", "True")),
                    Row(("ID", 3L), ("LabelId", 13L), ("DispOrder", 3L), ("AmountInSet", 120L), ("ImageId", 3L), ("IsPurchasable", "True")),
                }),
            });
            ServerSession.LoadMasters();
            SakashoServer.Products.Add(new Dictionary<string, object> { ["id"] = 5L, ["label"] = 11L, ["currency_id"] = 100L, ["price"] = 120L, ["amount"] = 10L, ["product_type"] = 2L });
            SakashoServer.Products.Add(new Dictionary<string, object> { ["id"] = 6L, ["label"] = 12L, ["currency_id"] = 100L, ["price"] = 480L, ["amount"] = 60L, ["product_type"] = 2L });
            SakashoInAppPurchase.AgeZones.Add(new Dictionary<string, object> { ["name"] = "adult", ["lower_limit"] = 16L });

            var scene = MainMenuSceneTests.Land();
            Assert.Equal("Default", MainMenuSceneTests.State(scene));
            var root = scene.transform.root;

            // The header's gem button: the product list, a row for each pack the server sells, in display order.
            MenuScene.Get<MainMenuHeader>(MenuScene.Get<MainMenuTransitionController>(scene, "_transitionController"), "_mainMenuHeader").OnGemPurchaseClicked();
            EngineLoop.RunFrames(30);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
            var rows = root.GetComponentsInChildren<ProductListBase>();
            Assert.Equal(new[] { "10", "60" }, rows.Select(row => MenuScene.Get<UnityEngine.UI.Text>(row, "_amountText").text.Where(char.IsDigit).Aggregate(string.Empty, (a, c) => a + c)));
            Assert.Equal(new[] { true, false }, rows.Select(row => MenuScene.Get<GameObject[]>(row, "_frameGameObject")[0].activeSelf));

            // The first row's buy: no birthday yet, so the age window first. Its year list opened and the background
            // tapped closes only the list; the window stays.
            rows[0].ClickBuyButton();
            EngineLoop.RunFrames(10);
            var age = root.GetComponentsInChildren<AgeConfirmModalWindow>().Single();
            Assert.True(age.IsOpen);
            age.ClickYearInputArea();
            age.ClickWindowBackground();
            EngineLoop.RunFrames(5);
            Assert.True(age.IsOpen);
            // A year and a month picked, next: the confirm window.
            age.GetComponentsInChildren<RollItemListCell>(true).First(cell => cell.Text == "1990").OnClick();
            age.ClickNextButton();
            EngineLoop.RunFrames(10);
            var confirm = root.GetComponentsInChildren<ProductPurchaseConfirmModalWindow>().Single();
            Assert.True(confirm.IsOpen);

            // Bought: the store stand-in answers unpaid; the cancel window, no gems.
            confirm.ClickBuyButton();
            EngineLoop.RunFrames(30);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
            Assert.True(root.GetComponentsInChildren<ProductCancelModalWindow>().Single().IsOpen);
            Assert.Empty(root.GetComponentsInChildren<ProductFinishModalWindow>());
            Assert.Equal(0, new UserVirtualCurrencyRepository().Get(100u).Balance);
            Assert.False(SakashoServer.Balances.ContainsKey(100) && SakashoServer.Balances[100] != 0);
        }
    }
}
