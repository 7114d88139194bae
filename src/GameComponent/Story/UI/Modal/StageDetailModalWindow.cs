/*
 * Fills a stage detail modal with the rewards of one story stage, then opens it. Show first hides
 * every reward container. It then maps each of the stage's two reward slots to a container by
 * reward type, filling it with an icon and count, a card, or ticket art and name, and activating
 * it. Only after that does it call the inherited Show, so just the containers for rewards in the
 * two slots are visible when the window opens.
 */
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Story.UI.StageSelect;
using Mana.Model;
using Mana.Model.Card;
using Mana.Model.Story;
using Mana.Repository.MasterData;
using UnityEngine;

using TeldaRel;
using Mana.Resource;

namespace Mana.GameComponent.Story.UI.Modal {
    ////////////////////////////////////////////////////////////////////////////////
    // StageDetailModalWindow
    //   stage detail window including all rewaurds of the stage
    //
    public class StageDetailModalWindow : ModalWindow {
        //////////////////////////////////////////////////////////////////////
        // serialized fields
        [SerializeField] private StageDetailItemContainer _gemContainer;
        [SerializeField] private StageDetailItemContainer _dustContainer;

        /// <summary>
        /// Two card containers exist because both reward slots may hold cards; the slot index
        /// passed to _SyncReward picks which one is used.
        /// </summary>
        [SerializeField] private StageDetailCardContainer _card1Container;
        [SerializeField] private StageDetailCardContainer _card2Container;

        [SerializeField] private StageDetailItemContainer _coinContainer;
        [SerializeField] private StageDetailTicketContainer _ticketContainer;

        [SerializeField] private StageDetailItemContainer _arenaChipContainer;

        //////////////////////////////////////////////////////////////////////
        // public methods
        public void Show(StoryStage stage) {
            // Rewards are synced before the window opens so it opens already showing this stage's
            // contents.
            _SyncRewardList(stage);
            Show();
        }    

        private void _SyncRewardList(StoryStage stage) {
            // Hiding everything first clears containers left visible by a previously shown stage;
            // without it, a coin container from the last stage would stay on for a stage with no
            // coin reward.
            _HideAllRewardContainers();

            // Slot numbers 1 and 2 are passed so that a card reward in each slot lands in its own
            // card container.
            _SyncReward(1, stage.StageModel.RewardType1, stage.StageModel.RewardNum1, stage.StageModel.RewardItemId1, stage);
            _SyncReward(2, stage.StageModel.RewardType2, stage.StageModel.RewardNum2, stage.StageModel.RewardItemId2, stage);
        }

        private void _SyncReward(int index, StoryRewardType rewardType, int rewardNum, uint rewardItemId, StoryStage stage) {
            // Reward types without a case leave every container hidden. Each non-card type has a
            // single container, so if both slots are, say, Coin, slot 2's SetNum overwrites slot
            // 1's and only one coin entry shows slot 2's count.
            switch (rewardType) {
            case StoryRewardType.Gem:
                // The gem count comes from the stage's GetAchievementItemNum, not from the slot's
                // rewardNum, which this case ignores.
                _gemContainer.SetNum(Config.GEM_ITEM_IMAGE_ID, stage.GetAchievementItemNum());
                _gemContainer.CachedGameObject.SetActive(true);
                break;
            case StoryRewardType.Dust:
                _dustContainer.SetNum(Config.DUST_ITEM_IMAGE_ID, rewardNum);
                _dustContainer.CachedGameObject.SetActive(true);
                break;

            case StoryRewardType.Card:
                CardInfo cardInfo = CardInfo.Create(rewardItemId);
                // Slot 1 uses the first card container; any other index uses the second.
                var cardContainer = index == 1 ? _card1Container : _card2Container;
                cardContainer.SetCard(cardInfo);
                cardContainer.CachedGameObject.SetActive(true);
                break;

            case StoryRewardType.Coin:
                _coinContainer.SetNum(Config.COIN_ITEM_IMAGE_ID, rewardNum);
                _coinContainer.CachedGameObject.SetActive(true);
                break;

            case StoryRewardType.Ticket:
                // The reward item id serves twice: it loads the ticket thumbnail texture and looks
                // up the gacha entry whose TicketName is shown.
                Texture itemTexture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GachaTicketThumbnail, rewardItemId);
                var gachaTicketInfo = GachaHallRepository.GetRepository().CreateById(rewardItemId);
                _ticketContainer.SetTicketInfo(itemTexture, gachaTicketInfo.TicketName, rewardNum);
                _ticketContainer.CachedGameObject.SetActive(true);
                break;                

            case StoryRewardType.ArenaChip:
                _arenaChipContainer.SetNum(Config.ARENA_CHIP_ITEM_IMAGE_ID, rewardNum);
                _arenaChipContainer.CachedGameObject.SetActive(true);
                break;
            }
        }

        /// <summary>
        /// Covers all seven containers; a container added to the window needs a line here, or it
        /// can stay visible from one stage to the next.
        /// </summary>
        private void _HideAllRewardContainers() {
            _gemContainer.CachedGameObject.SetActive(false);
            _dustContainer.CachedGameObject.SetActive(false);
            _card1Container.CachedGameObject.SetActive(false);
            _card2Container.CachedGameObject.SetActive(false);
            _coinContainer.CachedGameObject.SetActive(false);
            _ticketContainer.CachedGameObject.SetActive(false);
            _arenaChipContainer.CachedGameObject.SetActive(false);
        }
    }
}
