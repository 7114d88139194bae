/*
 * Shows a deck's detail view by driving the inner ArenaDeckBaseContainer into its Detail state and
 * fading the screen in, and reverses both on close. Guardian and deck-card clicks from the inner
 * container are raised again as this class's own events, so Initialize must run once before Open.
 */
namespace Mana.GameComponent.Arena.UI.DeckDetail
{
    using Mana.GameComponent.Arena.UI.Common;
    using Mana.Library;
    using Mana.Library.Animation;
    using Mana.Model.Card;
    using Mana.Model.Deck;
    using System;
    using UnityEngine;
    using UnityEngine.UI;


    public class ArenaDeckDetailContainer : GameBehaviour
    {
        [SerializeField]
        private ScreenAnimatorHandler _screenAnimatorHandler;

        [SerializeField]
        private ArenaDeckBaseContainer _arenaDeckBaseContainer;

        /// <summary>
        /// Both events start with an empty handler, so raising them with no outside subscriber does
        /// nothing instead of failing.
        /// </summary>
        public event Action<ArenaDeckBaseContainer> onGuardianClicked = a => {};
        public event Action<CardInfo> onDeckCardClicked = a => {};


        // Public Method

        public void Initialize()
        {
            _arenaDeckBaseContainer.Initialize();

            // Subscribing here means a second Initialize call would forward every click twice.
            _arenaDeckBaseContainer.onGuardianClicked += _OnGuardianClicked;
            _arenaDeckBaseContainer.onDeckCardClicked += _OnDeckCardClicked;
        }

        public void Open(UserDeck userDeck, Action onAnimationEnd = null)
        {
            CachedGameObject.SetActive(true);

            _arenaDeckBaseContainer.Transit(ArenaDeckBaseContainer.DeckState.Detail, () =>
            {
                // The fade-in starts only when Transit invokes its callback, so the screen appears
                // after the Detail state change, not before it.
                _screenAnimatorHandler.PlayFadeInAnimation(null, onAnimationEnd, false);
            });
            _arenaDeckBaseContainer.SetData(userDeck);
            _arenaDeckBaseContainer.UpdateView(false, true);
        }

        public void Close(Action onAnimationEnd = null)
        {
            _arenaDeckBaseContainer.Transit(ArenaDeckBaseContainer.DeckState.Initial);
            _arenaDeckBaseContainer.Hide();

            _screenAnimatorHandler.PlayFadeOutAnimation(null, () => CallbackUtil.Run(onAnimationEnd), false);
        }


        // Private Method

        private void _OnGuardianClicked(
            ArenaDeckBaseContainer container)
        {
            onGuardianClicked(container);
        }

        private void _OnDeckCardClicked(
            CardInfo cardInfo)
        {
            onDeckCardClicked(cardInfo);
        }
    }
}
