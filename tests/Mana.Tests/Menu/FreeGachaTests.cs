using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.Card;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Gacha.Controller;
using Mana.GameComponent.Gacha.UI;
using Mana.Repository.PlayerData;
using Mana.Service;
using Mana.Start;
using Mana.Tests.Battle;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using UnityEngine;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The free gacha: the server lists it under the free currency, the showcase's banner leads to its detail page,
    /// and the page's button draws one card for nothing, once.
    /// </summary>
    public class FreeGachaTests : System.IDisposable
    {
        public void Dispose()
        {
            Mana.Service.Sakasho.Payment.SakashoGetProductsProcess.ResetProcessCache();
        }

        [Fact]
        public void FreeGacha_FromTheShowcaseBanner_DrawsACardForNothing_ThenCannotBeDrawnAgain()
        {
            MenuScene.NewPlayer();
            GachaSceneTests.GachaMaster(5, (1, BattleMasterData.Bolt));
            // The server lists gacha 5 under the free currency (product 51, no buy limit, open now), Bolt in its lot.
            SakashoServer.Products.Add(GachaSceneTests.Product(51, 9999, 1, 5));
            SakashoServer.Lots[51] = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { ["item_type"] = 1L, ["item_value"] = (long)BattleMasterData.Bolt, ["item_count"] = 1L },
            };
            SakashoServer.Balances[100] = 1000;
            var before = new UserProfileRepository().CreateAll().First();
            int coins = before.CoinNum, dust = before.DustNum;

            var stateMachine = GachaSceneTests.StartGachaScene();
            var controller = SceneSingleton<GachaSceneController>.Instance;

            // The showcase's one banner (gacha 5) leads to the free detail, whose draw button is on.
            UnityEngine.Object.FindObjectsOfType<GachaBanner>().Single().OnClick();
            GachaSceneTests.RunTo(stateMachine, "FreeDetail");
            var page = UnityEngine.Object.FindObjectOfType<GachaFreeDetailContainer>();
            Assert.True(MenuScene.Get<GachaPatternButton>(page, "_executeSingleButton").GetComponent<UIGameButton>().interactable);

            // The page's free button: one card drawn from the lot, saved, and on to the draw's movie.
            page.OnClickPurchaseForFree();
            EngineLoop.RunUntil(() => stateMachine.CurrentState.StateName == "Animation", 120);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            Assert.Equal("Animation", stateMachine.CurrentState.StateName);
            Assert.Equal(new[] { (int)BattleMasterData.Bolt }, controller.ResultCardInfoList.Select(card => (int)card.ID));

            GachaSceneTests.TapThroughTheCards(stateMachine);
            GachaSceneTests.RunTo(stateMachine, "Result");

            // Back to the showcase and into the free page again: the free draw is used up, so its button is off.
            stateMachine.GetComponent<Mana.Scene.GachaRoot>().OnClickBack();
            GachaSceneTests.RunTo(stateMachine, "Showcase");
            UnityEngine.Object.FindObjectsOfType<GachaBanner>().Single().OnClick();
            GachaSceneTests.RunTo(stateMachine, "FreeDetail");
            page = UnityEngine.Object.FindObjectOfType<GachaFreeDetailContainer>();
            Assert.False(MenuScene.Get<GachaPatternButton>(page, "_executeSingleButton").GetComponent<UIGameButton>().interactable);

            // On the server: Bolt is the player's; no coins, dust or gems went and nothing was bought.
            ServerSession.LoadPlayerData();
            Assert.Equal(1, new UserCardPossessionRepository().CreateByCardId(BattleMasterData.Bolt).Num);
            var after = new UserProfileRepository().CreateAll().First();
            Assert.Equal(coins, after.CoinNum);
            Assert.Equal(dust, after.DustNum);
            Assert.Equal(1000, SakashoServer.Balances[100]);
            Assert.Empty(SakashoServer.Inventories);
            Assert.False(new UserProfileService().CanExecuteGacha());
        }
    }
}
