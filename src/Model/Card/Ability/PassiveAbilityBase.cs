/*
 * Base for passive abilities. It keeps the sub-skill, the index of the trigger ability it came
 * from, and the source card or source user that granted it. The constructor starts the ability
 * inactive and turns the sub-skill's continuous type into a turn lifetime. IsSameAbility decides
 * whether two passives count as the same grant by comparing their sources, index and skill type.
 * DeepClone remaps the source card through the clone cache.
 */
using Mana.Model.Card.Ability;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Library;

namespace Mana.Model.Card.Ability
{
    public abstract class PassiveAbilityBase : AbilityBase
    {
        public readonly SubSkill subSkill;
        public readonly uint triggerAbilityIndex;
        public UserCard AbilitySourceUserCard { get; private set; }
        /// <summary>
        /// Null when the ability was not granted by a user. HasSourceUserId tests exactly this.
        /// </summary>
        public uint? AbilitySourceUserId { get; private set; }

        /// <summary>
        /// The sub-skill's condition arguments become the base class's condition argument list.
        /// </summary>
        protected PassiveAbilityBase(PassiveAbilityInfoBase passiveAbilityInfo, bool isBuiltin) : base(passiveAbilityInfo, isBuiltin, passiveAbilityInfo.SubSkill.conditionArgList)
        {
            Activate(false);
            triggerAbilityIndex = passiveAbilityInfo.TriggerAbilityIndex;
            AbilitySourceUserCard = passiveAbilityInfo.AbilitySourceUserCard;
            AbilitySourceUserId = passiveAbilityInfo.AbilitySourceUserId;
            subSkill = passiveAbilityInfo.SubSkill;
            // The continuous type maps to a lifetime in turns. CurrentTurnOnly gets 1, so it
            // expires once one turn has elapsed. UntilNextMyTurn gets 2, covering the opponent's
            // turn as well. Eternal and any unlisted type never expire by count.
            switch (subSkill.continuousType)
            {
                case ContinuousType.CurrentTurnOnly:
                    LifeTime = 1;
                    break;
                case ContinuousType.UntilNextMyTurn:
                    LifeTime = 2;
                    break;
                case ContinuousType.Eternal:
                    LifeTime = int.MaxValue;
                    break;
                default:
                    LifeTime = int.MaxValue;
                    break;
            }
        }

        /// <summary>
        /// The checks run in order and return false at the first mismatch. Both sides need at least
        /// one source, matching user and card sources where this side has them, equal trigger
        /// indices and equal skill types.
        /// </summary>
        public bool IsSameAbility(PassiveAbilityBase passiveAbility)
        {
            //　起動者も特殊能力付与者もいないのはおかしいので同じScillとはみなさない
            if (!(HasSourceUserId()) && AbilitySourceUserCard == null)
            {
                return false;
            }
            //　相手の付与者も探知する
            if (!(passiveAbility.HasSourceUserId()) && passiveAbility.AbilitySourceUserCard == null)
            {
                return false;
            }
            //　取得した付与者が違えば同じであってもScillを付け替える
            if (HasSourceUserId() && !(_IsSameAbilityFromUser(passiveAbility)))
            {
                return false;
            }
            //　取得したカードが違えば同じであってもScillを付け替える
            if (AbilitySourceUserCard != null && !(_IsSameAbilityFromUserCard(passiveAbility)))
            {
                return false;
            }
            //　TriggerAbilityIndexが異なればScill分岐元も違うのでScillを付け替える
            if (passiveAbility.triggerAbilityIndex != triggerAbilityIndex)
            {
                return false;
            }
            //　ScillTypeが違えば同じであってもScillを付け替える
            if (passiveAbility.subSkill.skillType != subSkill.skillType)
            {
                return false;
            }
            return true;
        }

        private bool _IsSameAbilityFromUser(PassiveAbilityBase passiveAbility)
        {
            // The source ids are compared as nullable values. If this side has an id and the other
            // has none, the comparison gives false.
            if (!(HasSourceUserId())) { return false; }
            if (passiveAbility.AbilitySourceUserId != AbilitySourceUserId)
            {
                return false;
            }
            return true;
        }

        private bool _IsSameAbilityFromUserCard(PassiveAbilityBase passiveAbility)
        {
            // A null source card on the other side never matches, even though this side's card is
            // non-null here.
            if (passiveAbility.AbilitySourceUserCard == null) { return false; }
            // The source cards are compared with the != operator.
            if (passiveAbility.AbilitySourceUserCard != AbilitySourceUserCard)
            {
                return false;
            }
            return true;
        }

        public override AbilityBase DeepClone(CloneCache cloneCache)
        {
            PassiveAbilityBase clone = (PassiveAbilityBase)base.DeepClone(cloneCache);
            // Only a non-null source card is remapped. AbilitySourceUserId is a nullable value
            // type, so the clone keeps its own copy of it.
            if (AbilitySourceUserCard != null)
            {
                clone.AbilitySourceUserCard = cloneCache.GetCloneOrCache(AbilitySourceUserCard);
            }
            return clone;
        }

        public bool HasSourceUserId()
        {
            return AbilitySourceUserId != null;
        }
    }
}
