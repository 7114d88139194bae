using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Framework.GameComponent;
using Mana.Framework.Login;
using Mana.GameComponent.Common;
using Mana.GameComponent.Gacha.Controller;
using Mana.GameComponent.Gacha.UI;
using Mana.GameComponent.Gacha.UI.Modal;
using Mana.Repository.PlayerData;
using Mana.Scene;
using Mana.Start;
using Mana.Tests.Battle;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The gacha scene as the program builds it: the showcase, the paid gacha's detail, a draw with gems over the
    /// server, its movie and result, and the gem shortage window when the gems run out.
    /// </summary>
    public class GachaSceneTests : System.IDisposable
    {
        public void Dispose()
        {
            Mana.Service.Sakasho.Payment.SakashoGetProductsProcess.ResetProcessCache();
        }

        /// <summary>
        /// The master rows every gacha screen reads (the hall, its feature cards and the movie lot), given to the server
        /// stand-in and read by the title's master data step.
        /// </summary>
        internal static void GachaMaster(uint hallId, params (uint Id, uint CardId)[] featureCards)
        {
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[]
            {
                new TutorialBattleAnimationMaster(new ArrayList()),
                new GachaHallMaster(new ArrayList
                {
                    Row(("ID", (long)hallId), ("DispOrder", 1L), ("InfoUniqueKey", "gacha_" + hallId), ("PayableResourceType", 0L), ("TimeLimitedSaleRankIdThreshold", 0L), ("TimeLimitedSaleSpan", 0L)),
                }),
                new GachaFeatureCardMaster(new ArrayList(featureCards.Select(card =>
                    Row(("ID", (long)card.Id), ("GachaId", (long)hallId), ("CardId", (long)card.CardId), ("DispOrder", (long)card.Id), ("Comment", "")))
                    .ToList())),
                new GachaAnimationLotMaster(new ArrayList
                {
                    Row(("ID", 1L), ("AnimationId", 1L), ("Rankup", 0L), ("Rarity1", 1L), ("Rarity2", 1L), ("Rarity3", 1L), ("Rarity4", 1L), ("Rarity5", 1L)),
                }),
            });
            ServerSession.LoadMasters();
        }

        /// <summary>A product of the server's gacha hall for the currency, open from an hour ago to a day ahead.</summary>
        internal static Dictionary<string, object> Product(long id, long currencyId, long price, long hallId)
        {
            long now = (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
            return new Dictionary<string, object> { ["id"] = id, ["currency_id"] = currencyId, ["price"] = price, ["label"] = hallId, ["product_type"] = 1L, ["opened_at"] = now - 3600, ["closed_at"] = now + 86400 };
        }

        /// <summary>The gacha scene built as the program builds it, run to its showcase.</summary>
        internal static ManaStateMachine StartGachaScene()
        {
            Program.UseResources();
            var stateMachine = Program.BuildScene("Gacha").GetComponent<ManaStateMachine>();
            EngineLoop.RunUntil(() => stateMachine.CurrentState != null && stateMachine.CurrentState.StateName == "Showcase", 60);
            return stateMachine;
        }

        /// <summary>Frames until the state is entered and the screen takes taps again.</summary>
        internal static void RunTo(ManaStateMachine stateMachine, string state, int frames = 120)
        {
            EngineLoop.RunUntil(() => stateMachine.CurrentState.StateName == state && stateMachine.GetComponent<GachaRoot>().IsActive(), frames);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            Assert.Equal(state, stateMachine.CurrentState.StateName);
        }

        /// <summary>The movie plays to its end; then each card shows until the player taps the screen, a second after it opened.</summary>
        internal static void TapThroughTheCards(ManaStateMachine stateMachine)
        {
            var skip = MenuScene.Get<GachaMovieSkip>(SceneSingleton<GachaSceneController>.Instance.GachaAnimationController, "_gachaMovieSkip");
            for (int taps = 0; stateMachine.CurrentState.StateName == "Animation" && taps < 12; taps++)
            {
                EngineLoop.RunFrames(65);
                skip.OnClick();
            }
        }

        /// <summary>The server's skill text table holds this skill's text (read by the next master data step).</summary>
        private static void _GiveSkillText(uint skillId, string description)
        {
            var builder = new FlatBuffers.FlatBufferBuilder(64);
            var entry = SkillTextMasterRawEntry.CreateSkillTextMasterRawEntry(builder, skillId, builder.CreateString(description).Value);
            builder.Finish(SkillTextMasterRaw.CreateSkillTextMasterRaw(builder, SkillTextMasterRaw.CreateEntriesVector(builder, new[] { entry })));
            ServerSession.GiveTexts(nameof(SkillTextMaster), builder.SizedByteArray());
        }

        [Fact]
        public void GemDraw_FromTheShowcase_BuysTheTimesChosenCappedByTheGems_ShowsAndSavesTheCards_ThenTheShortageWindow()
        {
            MenuScene.NewPlayer();
            // Bolt's text refers to the Soldier.
            _GiveSkillText(Mana.Model.Card.CardInfo.Create(BattleMasterData.Bolt).SkillList.Single().ID, "[[Card:" + BattleMasterData.Soldier + "]]");
            GachaMaster(3, (1, BattleMasterData.Bolt));
            // The server sells gacha 3 (product 31, 300 gems a draw, open now) whose lot holds Bolt; the player has 1000 gems
            // on the server, which the next login reads.
            SakashoServer.Products.Add(Product(31, 100, 300, 3));
            SakashoServer.Lots[31] = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { ["item_type"] = 1L, ["item_value"] = (long)BattleMasterData.Bolt, ["item_count"] = 1L },
            };
            SakashoServer.Balances[100] = 1000;
            ServerSession.Wait(GameSingleton<LoginManager>.Instance.ExecuteLogin(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter));

            // The showcase lists the server's gacha; its banner opens the paid detail with the player's gems.
            var stateMachine = StartGachaScene();
            RunTo(stateMachine, "Showcase");
            Assert.Equal(300u, SceneSingleton<GachaSceneController>.Instance.GachaProductList.Single().Price);
            UnityEngine.Object.FindObjectsOfType<GachaBanner>().Single().OnClick();
            RunTo(stateMachine, "GemDetail");
            var page = UnityEngine.Object.FindObjectOfType<GachaDetailContainer>();
            Assert.Equal("1,000", MenuScene.Get<Text>(page, "_gemResourceNumText").text);
            // A tap on the feature card: the skill detail window lists the Soldier its text refers to.
            page.GetComponentInChildren<Mana.GameComponent.Common.UI.Card.CardDetailCommon>().OnWholeCardAreaClicked();
            var skillDetail = UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Common.UI.Modal.SkillDetailModalWindow>();
            Assert.True(skillDetail.IsOpen);
            Assert.Equal(Mana.Model.Card.CardInfo.Create(BattleMasterData.Soldier).Name,
                MenuScene.Get<Text>(skillDetail.GetComponentInChildren<Mana.GameComponent.Common.UI.Modal.SkillDetail.SkillDetailBaseContainer>(), "_nameText").text);
            skillDetail.Hide();

            // The gem button opens the confirm; four taps on plus stop at the three draws 1000 gems buy; OK draws them.
            page.OnClickPurchaseByGem();
            EngineLoop.RunFrames(3);
            var confirm = SceneSingleton<GachaSceneController>.Instance.GachaConfirmModalWindow;
            Assert.True(confirm.IsOpen);
            for (int i = 0; i < 4; i++)
            {
                confirm.OnClickPlusButton();
            }
            Assert.Equal(3, confirm.ExecutionCount);
            Assert.Equal("900", MenuScene.Get<Text>(confirm, "_consumeResourceText").text);
            confirm.OnClickOk();
            Assert.False(confirm.IsOpen);

            // The draw's movie, then the result with the three cards; on the server the gems went and the cards are the player's.
            EngineLoop.RunUntil(() => stateMachine.CurrentState.StateName == "Animation", 120);
            Assert.Equal(new[] { (int)BattleMasterData.Bolt, (int)BattleMasterData.Bolt, (int)BattleMasterData.Bolt },
                SceneSingleton<GachaSceneController>.Instance.ResultCardInfoList.Select(card => (int)card.ID));
            TapThroughTheCards(stateMachine);
            RunTo(stateMachine, "Result");
            Assert.Equal(100, SakashoServer.Balances[100]);
            ServerSession.LoadPlayerData();
            Assert.Equal(3, new UserCardPossessionRepository().CreateByCardId(BattleMasterData.Bolt).Num);

            // Again from the result: 100 gems are short of 300, so the shortage window shows the 200 missing; Cancel closes it.
            UnityEngine.Object.FindObjectOfType<GachaResultContainer>().OnClickExecute();
            EngineLoop.RunFrames(3);
            var shortage = SceneSingleton<GachaSceneController>.Instance.GemErrorModalWindow;
            Assert.True(shortage.IsOpen);
            Assert.False(confirm.IsOpen);
            Assert.Equal("<color=red>200</color>", MenuScene.Get<Text>(shortage, "_needJemText").text);
            shortage.OnClickCancel();
            EngineLoop.RunFrames(3);
            Assert.False(shortage.IsOpen);
            Assert.Equal("Result", stateMachine.CurrentState.StateName);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
        }
        [Fact]
        public void CoinDraw_FromThePaidDetail_DrawsTheTimesTheCoinsCover_AndTakesTheirPrice()
        {
            MenuScene.NewPlayer();
            GachaSceneTests.GachaMaster(3);
            // Gacha 3 sells for gems and coins (100 coins a draw); the player holds 250 coins on the server.
            SakashoServer.Products.Add(Product(31, 100, 300, 3));
            SakashoServer.Lots[31] = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { ["item_type"] = 1L, ["item_value"] = (long)BattleMasterData.Bolt, ["item_count"] = 1L },
            };
            var profile = new UserProfileRepository().CreateSingleOrDefault();
            profile.SetCoinNum(250);
            var tx = new StorableDaoTransaction();
            new UserProfileRepository().Store(profile, tx);
            ServerSession.Wait(tx.Commit());

            var stateMachine = StartGachaScene();
            UnityEngine.Object.FindObjectsOfType<GachaBanner>().Single().OnClick();
            RunTo(stateMachine, "GemDetail");

            // The coin button opens the confirm; three taps on plus stop at the two draws 250 coins cover; OK draws them.
            UnityEngine.Object.FindObjectOfType<GachaDetailContainer>().OnClickPurchaseByCoin();
            EngineLoop.RunFrames(3);
            var confirm = SceneSingleton<GachaSceneController>.Instance.GachaConfirmModalWindow;
            for (int i = 0; i < 3; i++)
            {
                confirm.OnClickPlusButton();
            }
            Assert.Equal(2, confirm.ExecutionCount);
            confirm.OnClickOk();
            EngineLoop.RunUntil(() => stateMachine.CurrentState.StateName == "Animation", 120);
            TapThroughTheCards(stateMachine);
            RunTo(stateMachine, "Result");

            // Two Bolts are the player's and 200 coins went; no gems were spent.
            ServerSession.LoadPlayerData();
            Assert.Equal(2, new UserCardPossessionRepository().CreateByCardId(BattleMasterData.Bolt).Num);
            Assert.Equal(50, new UserProfileRepository().CreateSingleOrDefault().CoinNum);
            Assert.Empty(SakashoServer.Inventories);
        }
    }
}
