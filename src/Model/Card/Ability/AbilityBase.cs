/*
 * Base class for all abilities, holding their turn lifetime, expiry, activation and built-in
 * flags, and evaluating card condition types against battle state. Turn counting works in steps:
 * callers advance ElapsedTurnNum, and CheckLifeTimeAndExpire then marks the ability expired once
 * the count reaches LifeTime. IsReadyToActivate and IsReadyToDeactivate combine IsActive,
 * IsExpired and the subclass's SatisfiesCondition, so a status object can flip abilities with
 * Activate. Every condition object built in _UserCardSatisfiesCondition receives the same
 * condition argument list passed to the constructor.
 */
using Mana.Model.Battle;
using Mana.Framework.Lozalization;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.ActiveCondition;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;
using Mana.Model.Battle.Helper;
using Mana.Library;

namespace Mana.Model.Card.Ability
{
    public abstract class AbilityBase : IDeepCloneable<AbilityBase>
    {
        protected AbilityInfoBase _abilityInfo;
        /// <summary>
        /// Condition arguments, null unless the caller supplies them. The list is handed unchanged
        /// to every condition object built below.
        /// </summary>
        private System.Collections.Generic.List<int> _conditionArgList;

        public AbilityBase(AbilityInfoBase abilityInfo, bool isBuiltin, System.Collections.Generic.List<int> conditionArgList = null)
        {
            _abilityInfo = abilityInfo;
            // The default lifetime of int.MaxValue means that, unless a subclass lowers it, turn
            // counting effectively never expires the ability. For example, PassiveAbilityBase sets
            // it to 1 for current-turn-only skills.
            LifeTime = int.MaxValue;
            IsExpired = false;
            IsActive = false;
            IsBuiltin = isBuiltin;
            ElapsedTurnNum = 0;
            _conditionArgList = conditionArgList;
        }

        public bool IsSilenced { get; protected set; }

        public bool IsExecuted { get; protected set; }

        public bool IsBuiltin { get; protected set; }

        public int LifeTime { get; protected set; }

        public bool IsExpired { get; protected set; }

        public uint ElapsedTurnNum { get; private set; }

        public bool IsActive { get; protected set; }

        public virtual void CheckLifeTimeAndExpire(BattleInfo battleInfo)
        {
            // A negative LifeTime opts out of turn-based expiry entirely.
            if (LifeTime < 0) { return; }
            // ElapsedTurnNum is a uint and LifeTime an int, so C# compares them as long values,
            // and a large count cannot wrap. For example, with LifeTime 2 the ability expires at
            // the check after the second IncrementElapsedTurnNum.
            if (ElapsedTurnNum >= LifeTime)
            {
                IsExpired = true;
            }
        }

        /// <summary>
        /// Forces expiry but leaves IsActive unchanged. An active ability still has to be switched
        /// off through the IsReadyToDeactivate path.
        /// </summary>
        public void Expire()
        {
            IsExpired = true;
        }

        public void IncrementElapsedTurnNum()
        {
            ElapsedTurnNum++;
        }

        public abstract string GetDescription(Localizer localizer);

        /// <summary>
        /// The default produces no command (null). Trigger abilities override it to build their
        /// skill command.
        /// </summary>
        protected virtual ILogicCommand _Execute(BattleInfo battleInfo, AdditionalSkillParameter additionalSkillParameter, uint groupId = 0)
        {
            return null;
        }
        /// <summary>
        /// Has no effect here. ChangeParameterAbility and FixParameterAbility override it to adjust
        /// the owner card's life.
        /// </summary>
        public virtual void OnAdded()
        {
        }

        public abstract bool SatisfiesCondition(BattleInfo battleInfo);

        /// <summary>
        /// Only an inactive, unexpired ability whose condition holds qualifies. Being active or
        /// expired short-circuits before SatisfiesCondition runs.
        /// </summary>
        public bool IsReadyToActivate(BattleInfo battleInfo)
        {
            if (IsActive)
            {
                return false;
            }
            if (IsExpired)
            {
                return false;
            }
            return SatisfiesCondition(battleInfo);
        }

        //　現在動作中で、かつ必要条件を満たしていなければ非アクティブにする必要あり
        public bool IsReadyToDeactivate(BattleInfo battleInfo)
        {
            // An inactive ability never needs deactivating. An active one does when its condition
            // no longer holds or it has expired, for example after Expire() was called while it
            // was active.
            if (!IsActive)
            {
                return false;
            }
            return !SatisfiesCondition(battleInfo) || IsExpired;
        }

        /// <summary>
        /// The same method serves both directions: Activate(false) deactivates, and the status
        /// classes use it for both lists.
        /// </summary>
        public void Activate(bool isActive = true)
        {
            IsActive = isActive;
        }

        public virtual AbilityBase ShallowClone()
        {
            // MemberwiseClone copies the field references, so the shallow clone shares
            // _abilityInfo and _conditionArgList with this instance.
            return (AbilityBase)MemberwiseClone();
        }

        public virtual AbilityBase DeepClone(CloneCache cloneCache)
        {
            // The clone comes through the cache, and then its info is replaced by the info's own
            // deep clone. _conditionArgList is not reassigned here.
            var clone = cloneCache.GetCloneOrCache(this);
            clone._abilityInfo = _abilityInfo.DeepClone(cloneCache);
            return clone;
        }

        protected bool _BattleUserSatisfiesCondition(BattleInfo battleInfo, ConditionType conditionType, uint abilityControllerUserId)
        {
            // Returns true for every condition type and user, so battle-user abilities never fail
            // on their condition through this path.
            return true;
        }

        protected bool _UserCardSatisfiesCondition(BattleInfo battleInfo, ConditionType conditionType, UserCard abilityOwnerUserCard)
        {
            // Unlisted condition types fall to the default case and count as satisfied.
            switch (conditionType)
            {
                case ConditionType.OnForwardField:
                    // The card passes only when FieldIndexHelper reports its field index as
                    // forward.
                    if (!FieldIndexHelper.IsForward(abilityOwnerUserCard.FieldIndex))
                    {
                        return false;
                    }
                    return true;
                case ConditionType.OnSameTerrainElement:
                    // Looks up the terrain at the owner card's field index on its controller's
                    // side. With no terrain there, both this case and OnDifferentTerrainElement
                    // return false, so an empty slot satisfies neither.
                    var battleUser = battleInfo.GetUserByUserId(abilityOwnerUserCard.ControllerUserId);
                    var terrainUserCard = battleUser.GetTerrainUserCardByFieldIndex(abilityOwnerUserCard.FieldIndex);
                    if (terrainUserCard != null && terrainUserCard.CardInfo.ElementType == abilityOwnerUserCard.CardInfo.ElementType)
                    { 
                        return true;
                    }
                    return false;
                case ConditionType.OnDifferentTerrainElement:
                    var battleUser2 = battleInfo.GetUserByUserId(abilityOwnerUserCard.ControllerUserId);
                    var terrainUserCard2 = battleUser2.GetTerrainUserCardByFieldIndex(abilityOwnerUserCard.FieldIndex);
                    if (terrainUserCard2 != null && terrainUserCard2.CardInfo.ElementType != abilityOwnerUserCard.CardInfo.ElementType)
                    {
                        return true;
                    }
                    return false;
                case ConditionType.NoUnitOnThisTerrain:
                    var battleUser3 = battleInfo.GetUserByUserId(abilityOwnerUserCard.ControllerUserId);
                    // True only when the controller has no creature card at the owner card's field
                    // index.
                    var creatureUserCard = battleUser3.GetCreatureUserCardByFieldIndex(abilityOwnerUserCard.FieldIndex);
                    if (creatureUserCard == null)
                    {
                        return true;
                    }
                    return false;
                case ConditionType.TerrainPlacedNum:
                    // From here on, each case builds a new condition object on every call and
                    // delegates to it. The cases differ only in which of controller id, field
                    // index, card type, owner card and battle info they pass along with
                    // _conditionArgList.
                    var terrainPlacedNumCondition = new TerrainPlacedNumCondition(abilityOwnerUserCard.ControllerUserId, battleInfo, _conditionArgList);
                    return terrainPlacedNumCondition.SatisfiesCondition();
                case ConditionType.OnSpecifiedTerrain:
                    var onSpecifiedTerrainCondition = new OnSpecifiedTerrainCondition(abilityOwnerUserCard.ControllerUserId, abilityOwnerUserCard.CardInfo.CardType , abilityOwnerUserCard.FieldIndex, battleInfo, _conditionArgList);
                    return onSpecifiedTerrainCondition.SatisfiesCondition();
                case ConditionType.GuardianLife:
                    var guardianCondition = new GuardianLifeCondition(abilityOwnerUserCard.ControllerUserId, battleInfo, _conditionArgList);
                    return guardianCondition.SatisfiesCondition();
                case ConditionType.CardStatusIdPlacedNum:
                    var condition = new CardStatusIdPlacedNumCondition(abilityOwnerUserCard.ControllerUserId, battleInfo, _conditionArgList);
                    return condition.SatisfiesCondition();
                case ConditionType.OwnUnitParameter:
                    var onwUnitPowerCondition = new OwnUnitParameterCondition(abilityOwnerUserCard, _conditionArgList);
                    return onwUnitPowerCondition.SatisfiesCondition();
                case ConditionType.OwnUnitHasPassiveAbility:
                    var onwUnitPassiveAbilityCondition = new OwnUnitHasPassiveAbilityCondition(abilityOwnerUserCard, _conditionArgList);
                    return onwUnitPassiveAbilityCondition.SatisfiesCondition();
                case ConditionType.NoEnemyUnitOnSameColumn:
                    var condition_NoEnemyUnitOnSameColumn = new NoEnemyUnitOnSameColumnCondition(
                                                                abilityOwnerUserCard.ControllerUserId, 
                                                                abilityOwnerUserCard.FieldIndex, 
                                                                battleInfo, 
                                                                _conditionArgList);
                    return condition_NoEnemyUnitOnSameColumn.SatisfiesCondition();
                case ConditionType.AdjacentUnitNum:
                    var condition_adjacentUnitNum = new AdjacentUnitNumCondition(
                                                                abilityOwnerUserCard.ControllerUserId, 
                                                                abilityOwnerUserCard.FieldIndex, 
                                                                battleInfo, 
                                                                _conditionArgList);
                    return condition_adjacentUnitNum.SatisfiesCondition();
                case ConditionType.OnSpecifiedUserTurn:
                    var onSpecifiedUserTurnCondition = new OnSpecifiedUserTurnCondition(
                                                                abilityOwnerUserCard.ControllerUserId, 
                                                                battleInfo, 
                                                                _conditionArgList);
                    return onSpecifiedUserTurnCondition.SatisfiesCondition();
                case ConditionType.IsGuardianAwake:
                    var isGuardianAwakeCondition = new IsGuardianAwakeCondition(battleInfo, _conditionArgList, abilityOwnerUserCard.ControllerUserId);
                    return isGuardianAwakeCondition.SatisfiesCondition();
                default:
                    // Condition types with no case here impose no restriction.
                    return true;
            }
        }
    }
}
