/*
 * Defines parameter objects passed when moving to deck screens: an abstract base, an empty one for
 * deck selection and one carrying the id of the user deck to edit.
 */
using Mana.Model;
using Mana.Model.Card;

namespace Mana.Model.Deck
{
    public abstract class TransitionParamBase 
    {
        protected TransitionParamBase() { }
    }

    public class TransitionToDeckSelectViewParam : TransitionParamBase
    {
        public TransitionToDeckSelectViewParam() { }
    }

    public class TransitionToDeckEditViewParam : TransitionParamBase
    {
        public TransitionToDeckEditViewParam(uint userDeckId) 
        {
            this.UserDeckId = userDeckId;
        }

        public uint UserDeckId { get; private set; }
    }
}
