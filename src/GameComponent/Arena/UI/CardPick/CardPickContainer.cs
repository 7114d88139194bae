/*
 * Coordinates the arena pick screen: the deck panel (ArenaDeckBaseContainer) and the offered cards
 * (ArenaCardAppearanceContainer). Initialize must run once before Open, because it subscribes to
 * both children and spawns the CardCommon preview that a pick writes into. Open fills the deck and
 * plays the main timeline, and the timeline opens the card offer. A pick sets the preview, plays
 * AddCard and reports the card twice: at once, and again when that animation ends. Opening deck
 * detail hides the card offer, and going back to the list shows it again.
 */
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.PlayerData;
using Mana.Model.Deck;
using System;
using UnityEngine;
using Mana.Framework.GameComponent;
using Mana.Resource;

namespace Mana.GameComponent.Arena.UI.CardPick 
{
    public class CardPickContainer : GameBehaviour 
    {
        [SerializeField]
        private AnimatorHandler _animatorHandler;

        [SerializeField]
        private ArenaCardAppearanceContainer _arenaCardAppearanceContainer;

        [SerializeField]
        private ArenaDeckBaseContainer _arenaDeckBaseContainer;

        [SerializeField]
        private AnimatorHandler _arenaDeckAddCardAnimatorHandler;

        [SerializeField]
        private GameObject _cardCommonPrefab;

        [SerializeField]
        private Transform _cardCommonParentTransform;

        [SerializeField]
        private GameObject _arenaDeckCompletedPrefab;

        [SerializeField]
        private Transform _arenaDeckCompletedParentTransform;

        private CardCommon _cardCommon;

        public event Action<CardInfo> onCardPicked = _ => { };
        public event Action<CardInfo> onCardPickAnimationFinished = _ => { };
        public event Action<ArenaDeckBaseContainer> onGuardianClicked = _ => { };
        public event Action<CardInfo> onDeckCardClicked = _ => { };

        public void Initialize()
        {
            _arenaCardAppearanceContainer.onCardPicked += _OnCardPicked;
            // Clicks on offered cards and clicks on deck cards both leave through the one
            // onDeckCardClicked event.
            _arenaCardAppearanceContainer.onCardClicked += _OnDeckCardClicked;
            _arenaDeckBaseContainer.Initialize();
            _arenaDeckBaseContainer.onDeckDetailClicked += _OnDeckDetailClicked;
            _arenaDeckBaseContainer.onGuardianClicked += _OnGuardianClicked;
            _arenaDeckBaseContainer.onDeckCardClicked += _OnDeckCardClicked;
            _cardCommon = CommonUITools.SpawnPrefab<CardCommon>(_cardCommonPrefab, _cardCommonParentTransform, true);
        }

        public void Open(UserDeck userDeck, UserArenaPickCardModel userArenaPickCardModel, Action onAnimationEnd = null)
        {
            CachedGameObject.SetActive(true);
            _arenaDeckBaseContainer.SetData(userDeck);
            _arenaDeckBaseContainer.Transit(ArenaDeckBaseContainer.DeckState.List);
            // The card offer opens from the callback passed as PlayWithNext's second argument, not
            // right away, while onAnimationEnd goes in as the third.
            _animatorHandler.PlayWithNext("CardPickMainTimeline", ()=>{ _arenaCardAppearanceContainer.Open(userArenaPickCardModel);}, onAnimationEnd);
        }

        public void Close(Action onAnimationEnd = null)
        {
            // Close destroys the offered cards and resets the deck to Initial. The callback then
            // runs at once, with no closing animation.
            _arenaCardAppearanceContainer.Close();
            _arenaDeckBaseContainer.Transit(ArenaDeckBaseContainer.DeckState.Initial);
            CachedGameObject.SetActive(false);
            if (onAnimationEnd != null)
            {
                onAnimationEnd();
            }
        }

        public void ReloadPickCardList(UserDeck userDeck, UserArenaPickCardModel userArenaPickCardModel)
        {
            // The deck data is refreshed and only the card offer is rebuilt, so the main timeline
            // does not play again.
            _arenaDeckBaseContainer.SetData(userDeck);
            _arenaCardAppearanceContainer.Reload(userArenaPickCardModel);
        }

        public void OnPickCompleted(Action onNext = null)
        {
            _animatorHandler.Play("OutForDeckCompleted");
            // Each call spawns a new completion prefab, and its final PlayWithNext callback
            // destroys it. onNext goes in as the middle callback.
            var completedAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(_arenaDeckCompletedPrefab, _arenaDeckCompletedParentTransform, true);
            completedAnimatorHandler.PlayWithNext("Start",onNext, () => { Destroy(completedAnimatorHandler.CachedGameObject); });

        } 

        private void _OnCardPicked(CardInfo cardInfo)
        {
            _cardCommon.SetCard(cardInfo,ResourceManager.TextureType.CardSmall,false, true);
            // Listeners get onCardPicked at once, before AddCard finishes, and
            // onCardPickAnimationFinished only from that animation's callback.
            _arenaDeckAddCardAnimatorHandler.PlayWithNext("AddCard", () => { onCardPickAnimationFinished(cardInfo); });
            onCardPicked(cardInfo);
        }

        private void _OnDeckDetailClicked(ArenaDeckBaseContainer container)
        {
            // Only List and Detail are handled, and any other state does nothing. In both branches
            // TouchGuardManager is cleared only after the transition, and after Show on the way
            // back, has finished.
            switch (container.CurrentState)
            {
                case ArenaDeckBaseContainer.DeckState.List:
                    _arenaCardAppearanceContainer.Hide();
                    _arenaDeckBaseContainer.Transit(ArenaDeckBaseContainer.DeckState.Detail, () => GameSingleton<TouchGuardManager>.Instance.Clear());
                    break;
                case ArenaDeckBaseContainer.DeckState.Detail:
                    _arenaDeckBaseContainer.Transit(ArenaDeckBaseContainer.DeckState.List, () => _arenaCardAppearanceContainer.Show(() => GameSingleton<TouchGuardManager>.Instance.Clear()));
                    break;
            }
        }

        private void _OnGuardianClicked(ArenaDeckBaseContainer container)
        {
            onGuardianClicked(container);
        }

        private void _OnDeckCardClicked(CardInfo cardInfo)
        {
            onDeckCardClicked(cardInfo);
        }
    }
}
