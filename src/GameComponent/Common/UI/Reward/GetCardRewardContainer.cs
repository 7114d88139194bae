using UnityEngine;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.GameComponent.Common.UI.Card;
using Mana.Resource;

namespace Mana.GameComponent.Common.UI.Reward
{
    /// <summary>
    /// The card shown by the card reward window: the card's large face, a "new" badge for a card the
    /// player did not have, and the appearing animation. Spawned once by GetCardRewardModalWindow and
    /// played again for each card.
    /// </summary>
    public class GetCardRewardContainer : GameBehaviour
    {
        private const string _PLAY_ANIMATION = "Play";

        [SerializeField] private CardDetailCommon _cardDetailCommon;
        [SerializeField] private GameObject _newBadgeObject;
        [SerializeField] private AnimatorHandler _animatorHandler;

        public CardInfo CardInfo { get; private set; }

        public bool IsNew { get; private set; }

        public void Play(CardInfo cardInfo, bool isNew)
        {
            CardInfo = cardInfo;
            IsNew = isNew;
            if (_cardDetailCommon != null)
            {
                _cardDetailCommon.SetCard(cardInfo, ResourceManager.TextureType.Card);
            }
            if (_newBadgeObject != null)
            {
                _newBadgeObject.SetActive(isNew);
            }
            if (_animatorHandler != null)
            {
                _animatorHandler.Play(_PLAY_ANIMATION, false);
            }
        }
    }
}
