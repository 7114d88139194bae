/*
 * Debug panel that sets either player's library to a typed card count, padding it with a typed
 * card when it must grow. Its setup matches CardDebugContainer: _Initialize caches battle info and
 * a card repository and wires the card id field to refresh the preview. The recent-card dropdown
 * is rebuilt from DebugConfig, and an id is valid only if the repository builds it without
 * throwing.
 */
namespace Mana.GameComponent.ManaDebug.UGUIDebugMenu.BattleScene {
    using Mana.Framework.GameComponent;
    using Mana.GameComponent.Common;
    using Mana.GameComponent.Battle.UI.Hand;
    using Mana.GameComponent.Battle;

    using Mana.Model.Battle;
    using Mana.Repository;
    using Mana.Model.Card;


    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;
    using UnityEngine.UI;
    using ResourceManager = Resource.ResourceManager;

    public class CardLibraryDebugContainer : DebugContainerBase {

        [SerializeField] private InputField _fillCardIdInputField;
        [SerializeField] private GameObject _cardIdPresetPrefab;
        [SerializeField] private Transform _cardIdPresetContainerTransform;
        [SerializeField] private RawImage _fillCardImage;
        [SerializeField] private Text _fillCardNameText;
        [SerializeField] private InputField _changeCardLibraryNumInputField;
        [SerializeField] private Dropdown _recentUsedCardDropDown;

        private BattleInfo _battleInfo;
        private CardInfoRepository _cardInfoRepository;

        protected override void _Initialize() {
            _battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
            _cardInfoRepository = new CardInfoRepository();
            _fillCardIdInputField.onValueChanged.AddListener((cardIdText) => { OnCardIdChanged(); });
        }

        public void ChangeSelfCardLibraryNum() {
            _ChangeCardLibraryNum(_battleInfo.SelfUser);
        }

        public void ChangeOpponentCardLibraryNum() {
            _ChangeCardLibraryNum(_battleInfo.OpponentUser);
        }
        
        private void _ChangeCardLibraryNum(BattleUser user) {
            int cardLibraryNum;
            uint cardId = 0;
            // TryParse leaves cardId at 0 on failure, so 0 below means no usable id; the dropdown
            // is rebuilt whenever the text parses, valid id or not.
            if (uint.TryParse(_fillCardIdInputField.text, out cardId)) {
                _UpdateCardIdDropDown();
            }

            // Non-numeric count text makes the whole change a no-op.
            if (int.TryParse(_changeCardLibraryNumInputField.text, out cardLibraryNum)) {
                int currentCardLibraryNum = user.CardInfoListInLibrary.Count;
                // Shrinking removes index 0 once per surplus card and needs no card id: 30 cards
                // with a target of 20 gives 10 removals from the front.
                if (currentCardLibraryNum > cardLibraryNum) {
                    for (int i = 0; i < currentCardLibraryNum - cardLibraryNum; i++) {
                        user.RemoveCard(index: 0);
                    }
                } else if (cardId != 0) {
                    if (!_IsValidCardId(cardId)) {
                        return;
                    }
                    CardInfo buildedCardInfo = _cardInfoRepository.CreateByCardId(cardId);
                    for (int i = 0; i < cardLibraryNum - currentCardLibraryNum; i++) {
                        // The same CardInfo instance is appended each time: 20 cards with a target
                        // of 25 adds five references to one object.
                        user.CardInfoListInLibrary.Add(buildedCardInfo);
                    }
                }
            }
        }
        
        public void OnCardIdChanged() {
            uint cardId;
            // Unparsable or unknown ids keep the old preview; terrain cards use
            // LEADER_ITEM_CARD_BASIC, others CARD_ILLUST.
            if (uint.TryParse(_fillCardIdInputField.text, out cardId) && _IsValidCardId(cardId)) {
                CardInfo cardInfo = _cardInfoRepository.CreateByCardId(cardId);
                ResourceManager.TextureType textureType = cardInfo.IsTerrain() ?
                ResourceManager.TextureType.LEADER_ITEM_CARD_BASIC : ResourceManager.TextureType.CARD_ILLUST;
                _fillCardImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<UnityEngine.Texture>(textureType, cardInfo.ImageId);
                _fillCardNameText.text = cardInfo.Name;
            }
        }
        
        public void _UpdateCardIdDropDown() {
            List<uint> recentUsedCardList = DebugConfig.LoadRecentUsedCardList();
            // Rejected ids are filtered out and the rest are built again to show as ID:Name
            // entries.
            List<string> cardNameList = recentUsedCardList.Where(_IsValidCardId).Select(cardId => {
                CardInfo cardInfo = _cardInfoRepository.CreateByCardId(cardId);
                return string.Format("{0}:{1}", cardInfo.ID, cardInfo.Name);
            }).ToList();
            _recentUsedCardDropDown.ClearOptions();
            _recentUsedCardDropDown.AddOptions(cardNameList);
            _recentUsedCardDropDown.RefreshShownValue();
        }

        private bool _IsValidCardId(uint cardId) {
            // Any exception from the repository counts as an invalid id.
            try {
                _cardInfoRepository.CreateByCardId(cardId);
                return true;
            } catch {
                return false;
            }
        }
    }
}
