/*
 * Holds the data an ability works from: the controlling user's id, a turn counter and the card
 * that owns the ability. DeepClone obtains its copy through a CloneCache and points it at the
 * cache's version of the owner card.
 */
using Mana.Library;

namespace Mana.Model.Card.Ability
{
    public abstract class AbilityInfoBase : IDeepCloneable<AbilityInfoBase>
    {
        public AbilityInfoBase(uint abilityControllerUserId)
        {
            AbilityControllerUserId = abilityControllerUserId;
            // ElapsedTurnNum has a private setter and is assigned only here, so it stays 0. It is
            // separate from AbilityBase.ElapsedTurnNum.
            ElapsedTurnNum = 0;
        }

        public uint AbilityControllerUserId { get; private set; }

        public uint ElapsedTurnNum { get; private set; }

        public UserCard AbilityOwnerUserCard { get; protected set; }

        public AbilityInfoBase ShallowClone()
        {
            return (AbilityInfoBase)MemberwiseClone();
        }

        public virtual AbilityInfoBase DeepClone(CloneCache cloneCache)
        {
            var clone = cloneCache.GetCloneOrCache(this);
            // Routing the owner card through the cache ties the cloned info to the cached copy of
            // the card.
            clone.AbilityOwnerUserCard = cloneCache.GetCloneOrCache(AbilityOwnerUserCard);
            return clone;
        }
    }
}
