/*
 * Names the display states of the deck screens; the enum holds only the state names and no logic
 * for moving between them.
 */
namespace Mana.GameComponent.Deck.UI
{
    public class ViewState
    {
        public enum DisplayState
        {
            Init,
            DeckLanding,
            DeckSelect,
            DeckDetail,
            DeckEdit,
            DeckEditForNew,
            DeckEditableDetail,
            AllianceSelection,
            GuardianDetail,
            CardDetail,
            DeckRecipeList,
            DeckRecipeDetail,
            CardList,
            DeckCodeConfirm,
        }
    }
}
