/*
 * Base for status objects that apply pending ability changes through UpdateStatus, which is
 * signalled by IsRequiredToUpdate.
 */
namespace Mana.Model.Card.Ability
{
    public abstract class AbilityStatusBase
    {
        public bool IsRequiredToUpdate { get; protected set; }

        protected AbilityStatusBase()
        {
        }

        public abstract void UpdateStatus();
    }
}
