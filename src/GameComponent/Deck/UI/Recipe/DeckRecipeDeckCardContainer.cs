/*
 * Displays one card of a deck recipe. It is greyed when the card is banned or when the recipe's
 * status count exceeds the copies owned, and in the over-owned case its count turns red.
 * Initialize always passes true for the deck guardian validity flag. Clicks pass this container to
 * the stored callback.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.Model.Card;

namespace Mana.GameComponent.Deck.UI.Recipe
{
    public class DeckRecipeDeckCardContainer : Mana.GameComponent.Deck.UI.DeckSelect.DeckCardContainerBase
    {
        private const int _CARD_NUM_TEXT_DISPLAY_NUM_THRESHOLD = 1;

        private System.Action<DeckRecipeDeckCardContainer> _onClicked = (a) => { };

        public void Initialize(
            CardInfo cardInfo, 
            int cardNumInDeck, 
            int cardStatusNumInDeck,
            int numInPossession, 
            System.Action<DeckRecipeDeckCardContainer> onClicked
        )
        {
            _onClicked = onClicked;
            // Hands the counts to the base overload, with the guardian check fixed to valid.
            Initialize(cardInfo, cardNumInDeck, cardStatusNumInDeck, numInPossession, true);
        }

        public override void UpdateView()
        {
            // Unlike the edit container, the overlap here is the recipe's in-deck count, not the
            // copies still free.
            _deckCard.SetOverlap(_cardNumInDeck);

            // 所持数を超えて編成されている場合は灰色表示にし、枚数を赤字にする
            var isUpperLimit = (_cardStatusNumInDeck > _numInPossession);
            var isBanned = _deckCard.CardInfo.IsBanned();
            // 選択不可→灰色表示。使用禁止カードも灰色
            if (isUpperLimit || isBanned)
            {
                // false is always passed here, so a banned card is greyed the same way as an
                // over-owned one.
                _deckCard.ChangeToGrayoutColor(false);
            }
            else
            {
                _deckCard.ChangeToNormalColor();
            }

            if(isUpperLimit)
            {
                _deckCard.ChangeNumTextColor(GameColor.Red);
            }
            else
            {
                _deckCard.ChangeNumTextColor(GameColor.White);
            }
            
            // The count text is only shown here, never hidden, so a zero count keeps whatever the
            // text showed before.
            if (_cardNumInDeck >= 1)
            {
                _deckCard.ShowNumText(_cardNumInDeck);
            }
        }
        public void OnClicked()
        {
            _onClicked.Invoke(this);
        }
    }
}
