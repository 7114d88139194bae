using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Common;
using Mana.GameComponent.Gacha;
using Mana.GameComponent.Gacha.Controller;
using Mana.Scene;
using Mana.Tests.Deck;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using UnityEngine;
using Mana.Start;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The gacha scene as GachaRoot starts it: the scene controller, the state machine from Init to the showcase,
    /// a draw over the server stand-in and its result.
    /// </summary>
    public class GachaSceneTests : System.IDisposable
    {
        public void Dispose()
        {
            Mana.Service.Sakasho.Payment.SakashoGetProductsProcess.ResetProcessCache();
        }

        internal static ManaStateMachine StartGachaScene()
        {
            var rootObject = SceneWiring.NewObject("GachaRoot");
            rootObject.SetActive(false);
            // The root holds the state machine and the states (they read GachaRoot from their own object).
            rootObject.AddComponent<GachaRoot>();
            var stateObject = rootObject;
            var stateMachine = stateObject.AddComponent<ManaStateMachine>();
            foreach (var type in typeof(GachaStateBase).Assembly.GetTypes().Where(t => typeof(GachaStateBase).IsAssignableFrom(t) && !t.IsAbstract))
            {
                stateObject.AddComponent(type);
            }
            var wiring = new SceneWiring()
                .Sibling("Text", typeof(Mana.GameComponent.Common.UI.UGUICustom.TextLocalization));
            // The backgrounds, in BgType order; the temple's holds the dust image.
            wiring.Override("GachaBgContainer._bgObjectList", owner => new List<GameObject>
            {
                SceneWiring.NewObject("Default"),
                SceneWiring.NewObject("GachaTemple").AddComponent<UnityEngine.UI.RawImage>().gameObject,
                SceneWiring.NewObject("Black"),
            });
            wiring.Build<GachaSceneController>("GachaSceneController", rootObject.transform);
            rootObject.SetActive(true);
            return stateMachine;
        }

        [Fact]
        public void Showcase_ListsTheServersGacha_ADrawBuysOverTheServerAndHandsOnTheCardsDrawn()
        {
            uint playerId = MenuScene.NewPlayer();
            HeapManager.Put(new TutorialBattleAnimationMaster(new ArrayList()).CloneRaw());
            HeapManager.Put(new GachaHallMaster(new ArrayList
            {
                Row(("ID", 3L), ("DispOrder", 1L), ("InfoUniqueKey", "gacha_3"), ("PayableResourceType", 0L), ("TimeLimitedSaleRankIdThreshold", 0L), ("TimeLimitedSaleSpan", 0L)),
            }).CloneRaw());
            // The server sells gacha 3 (product 31, 300 gems a draw) whose lot holds Bolt; the player has 1000 gems and pays.
            SakashoServer.Products.Add(new Dictionary<string, object> { ["id"] = 31L, ["currency_id"] = 100L, ["price"] = 300L, ["label"] = 3L, ["product_type"] = 1L });
            SakashoServer.Lots[31] = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { ["item_type"] = 1L, ["item_value"] = (long)Mana.Tests.Battle.BattleMasterData.Bolt, ["item_count"] = 1L },
            };
            SakashoServer.Balances[100] = 1000;
            SakashoServer.PurchasesPaid = true;

            // GachaRoot's start: Init reads the products from the server and hands over to the showcase.
            var stateMachine = StartGachaScene();
            EngineLoop.RunUntil(() => stateMachine.CurrentState != null && stateMachine.CurrentState.StateName == "Showcase", 60);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            Assert.Equal("Showcase", stateMachine.CurrentState.StateName);
            var controller = SceneSingleton<GachaSceneController>.Instance;
            var product = controller.GachaProductList.Single();
            Assert.Equal(3u, product.GachaHallId);
            Assert.Equal(300u, product.Price);

            // One draw, as the lot state runs it: bought over the server, the cards drawn handed on.
            Mana.Model.Gacha.GachaResult drawn = null;
            controller.GachaDetailController.SelectedGachaResourceType = Mana.Model.Gacha.GachaProduct.GachaResourceType.Gem;
            controller.GachaLotController.ExecuteLot(product, 1, result => drawn = result);
            EngineLoop.RunUntil(() => drawn != null, 60);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            Assert.NotNull(drawn);
            Assert.Equal(new[] { (int)Mana.Tests.Battle.BattleMasterData.Bolt }, drawn.Inventories.Select(i => (int)i.ItemId));
            Assert.Equal(700, SakashoServer.Balances[100]);
            // The card drawn is the player's, saved on the server with the bought item received.
            ServerSession.LoadPlayerData();
            Assert.Equal(1, new Mana.Repository.PlayerData.UserCardPossessionRepository().CreateByCardId(Mana.Tests.Battle.BattleMasterData.Bolt).Num);
            Assert.All(SakashoServer.Inventories, item => Assert.NotEqual(0L, System.Convert.ToInt64(item.TryGetValue("received_at", out var at) ? at ?? 0L : 0L)));
        }
    }
}
