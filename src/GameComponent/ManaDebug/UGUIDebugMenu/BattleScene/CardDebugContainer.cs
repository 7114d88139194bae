/*
 * Debug panel for drawing a typed card id into the self user's hand and for emptying either
 * player's hand. _Initialize caches the battle info and a card repository and hooks the id field
 * so each edit refreshes the preview image and name. A card id counts as valid only if the
 * repository builds it without throwing. After a draw, the recent-card dropdown is rebuilt from
 * DebugConfig.
 */
namespace Mana.GameComponent.ManaDebug.UGUIDebugMenu.BattleScene {
    using Mana.Framework.GameComponent;
    using Mana.GameComponent.Common;
    using Mana.GameComponent.Battle.UI.Hand;
    using Mana.GameComponent.Battle;
    using Mana.GameComponent.Battle.Controller;

    using Mana.Model.Battle;
    using Mana.Repository;
    using Mana.Model.Card;


    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;
    using UnityEngine.UI;
    using ResourceManager = Resource.ResourceManager;

    public class CardDebugContainer : DebugContainerBase {

        [SerializeField] private InputField _drawCardIdInputField;
        [SerializeField] private GameObject _cardIdPresetPrefab;
        [SerializeField] private Transform _cardIdPresetContainerTransform;
        [SerializeField] private RawImage _drawCardImage;
        [SerializeField] private Text _drawCardNameText;
        [SerializeField] private Dropdown _recentUsedCardDropDown;

        private BattleInfo _battleInfo;
        private CardInfoRepository _cardInfoRepository;

        protected override void _Initialize() {
            _battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
            _cardInfoRepository = new CardInfoRepository();
            // The listener ignores the passed text and re-reads the field, so every edit goes
            // through OnCardIdChanged.
            _drawCardIdInputField.onValueChanged.AddListener((cardIdText) => { OnCardIdChanged(); });
        }

        public void DrawCard() {
            uint cardId;
            // Empty, negative or non-numeric text fails TryParse and the draw is skipped; ids the
            // repository rejects are skipped too.
            if (uint.TryParse(_drawCardIdInputField.text, out cardId)) {
                if (!_IsValidCardId(cardId)) {
                    return;
                }
                BattleUser selfUser = _battleInfo.SelfUser;
                CardInfo drawnCardInfo = CardInfo.Create(cardId);
                // The new card goes to index 0 of the self user's library, then a one-card draw is
                // requested for that user with animation and serverInitiated set.
                selfUser.CardInfoListInLibrary.Insert(0, drawnCardInfo);
                SceneSingleton<BattleSceneController>.Instance
                    .DrawCard(selfUser.UserId, selfUser.UserId, 1u, serverInitiated: true, withAnimation: true);
                _UpdateCardIdDropDown();
            }
        }

        public void DiscardAllSelfHandCard() {
            _DiscardHandCard(_battleInfo.SelfUser);
        }

        public void DiscardAllOpponentHandCard() {
            _DiscardHandCard(_battleInfo.OpponentUser);
        }

        private void _DiscardHandCard(BattleUser user) {
            HandCardController handCardController = SceneSingleton<BattleUI>.Instance.GetHandCardController();
            List<HandCard> handCardList = handCardController.GetHandCardListByUserId(user.UserId);

            // Both loops walk ToList copies, so Discard and the removals can change the underlying
            // collections during iteration; model cards are discarded before the UI hand cards are
            // removed by sequential id.
            user.CardInfoListInHand.ToList().ForEach(cardInfo => user.Discard(cardInfo));
            handCardList.ToList().ForEach(handCard => handCardController.RemoveHandCardByUserIdAndSequentialCardId(user.UserId,handCard.GetSequentialId()));
        }

        public void OnCardIdChanged() {
            uint cardId;
            // The && short-circuits, so an unparsable or unknown id leaves the previous image and
            // name in place.
            if (uint.TryParse(_drawCardIdInputField.text, out cardId) && _IsValidCardId(cardId)) {
                CardInfo cardInfo = _cardInfoRepository.CreateByCardId(cardId);
                // Terrain cards load a LEADER_ITEM_CARD_BASIC texture and all others CARD_ILLUST,
                // both keyed by ImageId.
                ResourceManager.TextureType textureType = cardInfo.IsTerrain() ?
                ResourceManager.TextureType.LEADER_ITEM_CARD_BASIC : ResourceManager.TextureType.CARD_ILLUST;
                _drawCardImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<UnityEngine.Texture>(textureType, cardInfo.ImageId);
                _drawCardNameText.text = cardInfo.Name;
            }
        }
        
        public void _UpdateCardIdDropDown() {
            List<uint> recentUsedCardList = DebugConfig.LoadRecentUsedCardList();
            // Ids the repository rejects are dropped; each remaining id is built again to format
            // the entry, e.g. card 100 named Slime becomes "100:Slime".
            List<string> cardNameList = recentUsedCardList.Where(_IsValidCardId).Select(cardId => {
                CardInfo cardInfo = _cardInfoRepository.CreateByCardId(cardId);
                return string.Format("{0}:{1}", cardInfo.ID, cardInfo.Name);
            }).ToList();
            _recentUsedCardDropDown.ClearOptions();
            _recentUsedCardDropDown.AddOptions(cardNameList);
            _recentUsedCardDropDown.RefreshShownValue();
        }

        private bool _IsValidCardId(uint cardId) {
            // Any exception from CreateByCardId marks the id invalid; the built card is thrown
            // away.
            try {
                _cardInfoRepository.CreateByCardId(cardId);
                return true;
            } catch {
                return false;
            }
        }
    }
}
