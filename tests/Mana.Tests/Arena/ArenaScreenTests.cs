using System.Linq;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Arena.UI.Landing;
using Mana.GameComponent.Arena.UI.Modal;
using Mana.GameComponent.Arena.UI.Modal.ArenaRewardModal;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.Model.Reward;
using Mana.Tests.Services;
using UnityEngine;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Arena
{
    /// <summary>
    /// The arena's rules as its screens show them, in the arena scene built by the start.
    /// </summary>
    public class ArenaScreenTests : System.IDisposable
    {
        public void Dispose()
        {
            ArenaScene.Leave();
        }

        private static System.Collections.IDictionary Reward(uint id, int winCount, int weight, params (RewardType Type, int Num)[] items)
        {
            var row = Row(("ID", (long)id), ("WinCount", (long)winCount), ("Weight", (long)weight));
            for (int i = 0; i < items.Length; i++)
            {
                row["RewardType" + (i + 1)] = (long)items[i].Type;
                row["RewardId" + (i + 1)] = 0L;
                row["RewardNum" + (i + 1)] = (long)items[i].Num;
            }
            return row;
        }

        [Fact]
        public void RewardTable_PerWinCount_ItemsOfEveryDrawAreFixedAndTheOthersShowTheirOdds()
        {
            PlayerServiceTests.NewInitializedPlayer();
            ArenaMasterData.Load();
            ArenaScene.LoadSceneMasters();
            // Three wins draw one of two rewards, both with 50 chips: 100 coins (weight 30) or 20 dust (weight 70). No win: 10 chips.
            ServerSession.GiveMasters(new[]
            {
                new Mana.Dao.MasterData.ArenaRewardMaster(new System.Collections.ArrayList
                {
                    Reward(1, 3, 30, (RewardType.ArenaChip, 50), (RewardType.Coin, 100)),
                    Reward(2, 3, 70, (RewardType.ArenaChip, 50), (RewardType.Dust, 20)),
                    Reward(3, 0, 1, (RewardType.ArenaChip, 10)),
                }),
            });
            ServerSession.LoadMasters();

            // The lobby's explanation button, then the reward list on its window.
            var root = ArenaScene.Enter(Scenes.Arena);
            root.GetComponentInChildren<ArenaLandingContainer>().OnArenaExplainSelectButtonClicked();
            root.GetComponentInChildren<ArenaExplainSelectModalWindow>().OnRewardListButtonClicked();
            EngineLoop.RunFrames(5);
            var window = root.GetComponentInChildren<ArenaRewardModalWindow>();

            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            var tables = window.GetComponentsInChildren<WinNumRewardListTable>();
            Assert.Equal(2, tables.Length);
            // Ordered by win count; the items common to every draw of a win count are fixed, the rest come with their odds.
            Assert.Equal("アリーナチップx10", ArenaScene.Field<UnityEngine.UI.Text>(tables[0], "_fixedRewardListText").text);
            Assert.Empty(tables[0].GetComponentsInChildren<RandomRewardListContainer>());
            Assert.Equal("アリーナチップx50", ArenaScene.Field<UnityEngine.UI.Text>(tables[1], "_fixedRewardListText").text);
            // Two draws with a separator line (a blank block) between them.
            var draws = tables[1].GetComponentsInChildren<RandomRewardListContainer>()
                .Select(c => ArenaScene.Field<UnityEngine.UI.Text>(c, "_rewardNameText").text + " " + ArenaScene.Field<UnityEngine.UI.Text>(c, "_probabilityText").text).ToArray();
            Assert.Equal(new[] { LocalizationManager.Instance.GetText("COMMON_ITEM_COIN") + "x100 30%", " ", "COMMON_ITEM_DUSTx20 70%" }, draws);
            // The card odds tab: the odds open on the legendary cards.
            ArenaScene.Field<System.Collections.Generic.List<ArenaRewardContentsTab>>(window, "_arenaRewardContentsTabList")[1].OnTabClick();
            EngineLoop.RunFrames(5);
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            Assert.Equal(LocalizationManager.Instance.GetText("COMMON_CARD_RARITY_LEGENDARY"), ArenaScene.Field<UnityEngine.UI.Text>(window.GetComponentInChildren<CardOddsListContainer>(true), "_rarityNameText").text);
            // No legendary card among the arena's cards: each one's odds, 0%.
            Assert.Equal("このレアリティの各カードの排出率：0%", ArenaScene.Field<UnityEngine.UI.Text>(window.GetComponentInChildren<CardOddsListContainer>(true), "_cardOddsListCautionText").text);

            // The lobby's reward button: the mission page on its daily tab.
            root.GetComponentInChildren<ArenaLandingContainer>().OnArenaRewardButtonClicked();
            EngineLoop.RunFrames(10);
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            var missions = root.GetComponentInChildren<Mana.GameComponent.Gacha.UI.MissionContentContainer>(true);
            Assert.True(ArenaScene.Field<System.Collections.Generic.List<Mana.GameComponent.Gacha.UI.MissionTab>>(missions, "_missionTabList")[1].IsOn);
        }
    }
}
