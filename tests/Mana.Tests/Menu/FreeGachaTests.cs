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
            HeapManager.Put(new TutorialBattleAnimationMaster(new ArrayList()).CloneRaw());
            HeapManager.Put(new GachaHallMaster(new ArrayList
            {
                Row(("ID", 5L), ("DispOrder", 1L), ("InfoUniqueKey", "gacha_5"), ("PayableResourceType", 0L), ("TimeLimitedSaleRankIdThreshold", 0L), ("TimeLimitedSaleSpan", 0L)),
            }).CloneRaw());
            HeapManager.Put(new GachaFeatureCardMaster(new ArrayList
            {
                Row(("ID", 1L), ("GachaId", 5L), ("CardId", (long)BattleMasterData.Bolt), ("DispOrder", 1L), ("Comment", "")),
            }).CloneRaw());
            HeapManager.Put(new GachaAnimationLotMaster(new ArrayList
            {
                Row(("ID", 1L), ("AnimationId", 1L), ("Rankup", 0L), ("Rarity1", 1L), ("Rarity2", 1L), ("Rarity3", 1L), ("Rarity4", 1L), ("Rarity5", 1L)),
            }).CloneRaw());
            // The server lists gacha 5 under the free currency (product 51, no buy limit, open now), Bolt in its lot.
            long now = (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
            SakashoServer.Products.Add(new Dictionary<string, object> { ["id"] = 51L, ["currency_id"] = 9999L, ["price"] = 1L, ["label"] = 5L, ["product_type"] = 1L, ["opened_at"] = now - 3600, ["closed_at"] = now + 86400 });
            SakashoServer.Lots[51] = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { ["item_type"] = 1L, ["item_value"] = (long)BattleMasterData.Bolt, ["item_count"] = 1L },
            };
            SakashoServer.Balances[100] = 1000;
            var before = new UserProfileRepository().CreateAll().First();
            int coins = before.CoinNum, dust = before.DustNum;
            // The banner, the free detail page and the draw's movie, as the build's prefabs hold them.
            var wiring = new SceneWiring();
            foreach (var (path, type) in new[] { ("Gacha/GachaBanner.prefab", typeof(GachaBanner)), ("Gacha/GachaDetailFree.prefab", typeof(GachaFreeDetailContainer)), ("GachaMovie/Prefab/GachaMovie01.prefab", typeof(Script_SpriteStudio_PartsRoot)) })
            {
                var prefab = Resources.Load<GameObject>(path);
                prefab.AddComponent<RectTransform>();
                wiring.Wire(prefab, type);
            }

            var stateMachine = GachaSceneTests.StartGachaScene();
            EngineLoop.RunUntil(() => stateMachine.CurrentState != null && stateMachine.CurrentState.StateName == "Showcase", 60);
            var controller = SceneSingleton<GachaSceneController>.Instance;
            wiring.Wire(MenuScene.Get<GameObject>(controller.GachaDetailController, "_cardDetailPrefab"), typeof(CardDetailCommon));

            // The showcase's one banner (gacha 5) leads to the free detail, whose draw button is on.
            UnityEngine.Object.FindObjectsOfType<GachaBanner>().Single().OnClick();
            EngineLoop.RunUntil(() => stateMachine.CurrentState.StateName == "FreeDetail" && stateMachine.GetComponent<Mana.Scene.GachaRoot>().IsActive(), 60);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            Assert.Equal("FreeDetail", stateMachine.CurrentState.StateName);
            var page = UnityEngine.Object.FindObjectOfType<GachaFreeDetailContainer>();
            Assert.True(MenuScene.Get<GachaPatternButton>(page, "_executeSingleButton").GetComponent<UIGameButton>().interactable);

            // The page's free button: one card drawn from the lot, saved, and on to the draw's movie.
            page.OnClickPurchaseForFree();
            EngineLoop.RunUntil(() => stateMachine.CurrentState.StateName == "Animation", 120);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            Assert.Equal("Animation", stateMachine.CurrentState.StateName);
            Assert.Equal(new[] { (int)BattleMasterData.Bolt }, controller.ResultCardInfoList.Select(card => (int)card.ID));

            // On the server: Bolt is the player's; no coins, dust or gems went and nothing was bought;
            // the free draw is used up, so the page's draw button would be off.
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
