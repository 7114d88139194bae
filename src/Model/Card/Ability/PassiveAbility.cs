/*
 * Models passive card abilities and the batch that switches them on and off. Each ability keeps a
 * sub-skill, a lifetime taken from the sub-skill's continuous type, an active flag, and a
 * condition on the owner card's field position or terrain element. PassiveAbilityInfo records a
 * source card and trigger index only for aura-check abilities that come from a card. IsSameAbility
 * relies on those two values to recognise the same aura. IsReadyToActivate and IsReadyToDeactivate
 * combine IsActive, IsExpired and SatisfiesCondition, and PassiveAbilityStatus.UpdateStatus flips
 * the flags of the abilities it was given in one step.
 */
using System.Collections.Generic;
using UniRx;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Object;
using Mana.Model.Battle.Skill;
using Mana.Model.Card.Ability.PassiveAbilityCondition;
using Mana.Framework.Lozalization;
using Mana.Library;
using Mana.Model.Battle.Helper;

namespace Mana.Model.Card.Ability
{
    public abstract class PassiveAbility : AbilityBase
    {
        /// <summary>
        /// Supplies the continuous type, condition type, skill type and timing that the rest of
        /// this class reads.
        /// </summary>
        public readonly SubSkill subSkill;

        /// <summary>
        /// Non-null only for aura abilities created from a user card source; IsSameAbility treats a
        /// null source as never matching.
        /// </summary>
        public UserCard AbilitySourceUserCard { get; private set; }

        public bool IsActive { get; private set; }

        /// <summary>
        /// Stays 0 unless PassiveAbilityInfo took the aura branch.
        /// </summary>
        public readonly uint triggerAbilityIndex;

        /// <summary>
        /// Kept so SatisfiesCondition can read the owner card; DeepClone swaps it for a clone.
        /// </summary>
        protected PassiveAbilityInfo _passiveAbilityInfo;

        public PassiveAbility(PassiveAbilityInfo passiveAbilityInfo, bool isBuiltin)
            : base(passiveAbilityInfo, isBuiltin)
        {
            // Every new ability starts inactive and is switched on later through Activate(true),
            // for example by PassiveAbilityStatus.UpdateStatus.
            Activate(false);

            triggerAbilityIndex = passiveAbilityInfo.TriggerAbilityIndex;
            AbilitySourceUserCard = passiveAbilityInfo.AbilitySourceUserCard;
            subSkill = passiveAbilityInfo.SubSkill;
            _passiveAbilityInfo = passiveAbilityInfo;

            // 継続時間の設定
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
        /// A hook for subclasses to change power; the base returns the value unchanged, so an
        /// ability that doesn't override it has no effect on power.
        /// </summary>
        public virtual int GetCalculatedPower(int power)
        {
            return power;
        }

        /// <summary>
        /// The same kind of hook for max life, also returning the value unchanged in the base.
        /// </summary>
        public virtual int GetCalculatedMaxLife(int maxLife)
        {
            return maxLife;
        }

        /// <summary>
        /// Only aura abilities can match: both need a source card, and the source card, trigger
        /// index and skill type must all agree. An ability with no source card doesn't even match
        /// itself.
        /// </summary>
        public bool IsSameAbility(PassiveAbility passiveAbility)
        {
            // 発生させたカードが存在しない
            if (AbilitySourceUserCard == null)
            {
                return false;
            }
                
            // 比較対象の発生カードが存在しない
            if (passiveAbility.AbilitySourceUserCard == null)
            {
                return false;
            }

            // 発生させたカードが変わっている
            if (passiveAbility.AbilitySourceUserCard != AbilitySourceUserCard)
            {
                return false;
            }

            // 発生させた能力の番号が変わっている
            if (passiveAbility.triggerAbilityIndex != triggerAbilityIndex)
            {
                return false;
            }

            // パッシブ能力の種類が変わっている
            if (passiveAbility.subSkill.skillType != subSkill.skillType)
            {
                return false;
            }
                
            return true;
        }
        
        /// <summary>
        /// An expired ability never qualifies. Conditions read the owner card, not the source card.
        /// The terrain cases look up the terrain card at the owner's field index on its
        /// controller's side, and when no terrain card is there, both the same-element and
        /// different-element cases return false.
        /// </summary>
        public bool SatisfiesCondition(BattleInfo battleInfo)
        {
            if (IsExpired)
            {
                return false;
            }

            switch (subSkill.conditionType)
            {
                // 前衛の条件
                // 現在位置が前衛か
                case ConditionType.OnForwardField:
                    if (!FieldIndexHelper.IsForward(_passiveAbilityInfo.AbilityOwenerUserCard.FieldIndex))
                    {
                        return false;
                    }

                    return true;
                
                case ConditionType.OnSameTerrainElement:
                    var battkeUser = battleInfo.GetUserByUserId(_passiveAbilityInfo.AbilityOwenerUserCard.ControllerUserId);
                    var terrainUserCard = battkeUser.GetTerrainUserCardByFieldIndex(_passiveAbilityInfo.AbilityOwenerUserCard.FieldIndex);
                    if (terrainUserCard != null && terrainUserCard.CardInfo.ElementType == _passiveAbilityInfo.AbilityOwenerUserCard.CardInfo.ElementType)
                    {
                        return true;
                    }
                    return false;
                
                case ConditionType.OnDifferentTerrainElement:
                    var battkeUser2 = battleInfo.GetUserByUserId(_passiveAbilityInfo.AbilityOwenerUserCard.ControllerUserId);
                    var terrainUserCard2 = battkeUser2.GetTerrainUserCardByFieldIndex(_passiveAbilityInfo.AbilityOwenerUserCard.FieldIndex);
                    if (terrainUserCard2 != null && terrainUserCard2.CardInfo.ElementType != _passiveAbilityInfo.AbilityOwenerUserCard.CardInfo.ElementType)
                    {
                        return true;
                    }
                    return false;

                // 条件無しと判定
                default:
                    return true;
            }
        }

        /// <summary>
        /// True only for an inactive, unexpired ability whose condition holds right now.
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

        /// <summary>
        /// Only an active ability can qualify. It qualifies when its condition fails or it has
        /// expired, and since an expired ability already fails SatisfiesCondition, expiry alone is
        /// enough.
        /// </summary>
        public bool IsReadyToDeactivate(BattleInfo battleInfo)
        {
            if (!IsActive)
            {
                return false;
            }

            // 条件を満たさない場合は、Effectから外れる対象に該当する
            return !SatisfiesCondition(battleInfo) || IsExpired;
        }

        public void Activate(bool isActive)
        {
            IsActive = isActive;
        }

        /// <summary>
        /// The source card and the info (whose owner card the condition reads) are remapped through
        /// the clone cache so the clone points at the cloned cards, not the original ones.
        /// </summary>
        public override AbilityBase DeepClone(CloneCache cloneCache)
        {
            // The cast needs base.DeepClone to return an object of this ability's runtime type;
            // anything else would throw InvalidCastException.
            var cloneAbility = (PassiveAbility) base.DeepClone(cloneCache);
            // The info is cloned as well, so the clone's condition checks read the cloned owner
            // card.
            cloneAbility._passiveAbilityInfo = (PassiveAbilityInfo) _passiveAbilityInfo.DeepClone(cloneCache);

            // Only a non-null source card is remapped through the cache.
            if (AbilitySourceUserCard != null)
            {
                cloneAbility.AbilitySourceUserCard = cloneCache.GetCloneOrCache(AbilitySourceUserCard);                
            }

            return cloneAbility;
        }
    }
        
    /// <summary>
    /// Construction data for a passive ability: the sub-skill plus the optional aura source.
    /// </summary>
    public class PassiveAbilityInfo : AbilityInfoBase
    {
        public SubSkill SubSkill { get; private set; }
        
        public UserCard AbilitySourceUserCard { get; private set; }
        public uint TriggerAbilityIndex { get; private set; }

        /// <summary>
        /// The source may be null. AbilitySourceUserCard stays null and TriggerAbilityIndex stays 0
        /// unless the source is a user card and the sub-skill's timing is AuraCheck.
        /// </summary>
        public PassiveAbilityInfo(uint abilityControllerUserId, SubSkill subSkill, UserCard abilityOwenerUserCard, CommandSource source)
            : base(abilityControllerUserId, abilityOwenerUserCard)
        {
            SubSkill = subSkill;

            // オーラ能力である場合は、発生カードをセット
            if (source != null
                && source.sourceType == CommandSource.SourceType.UserCard
                && SubSkill.timingType == TimingType.AuraCheck)
            {
                AbilitySourceUserCard = source.userCard;
                TriggerAbilityIndex = source.triggerAbilityIndex;
            }
        }
    }

    /// <summary>
    /// A one-shot batch: it holds the abilities to switch on and the abilities to switch off.
    /// </summary>
    public class PassiveAbilityStatus
    {
        public bool IsRequiredToUpdate { get; private set; }
        
        public List<PassiveAbility> ReadyToActivateAbilityList { get; private set; }
        
        public List<PassiveAbility> ReadyToDeactivateAbilityList { get; private set; }

        public PassiveAbilityStatus(List<PassiveAbility> readyToActivateAbilityList, List<PassiveAbility> readyToDeactivateAbilityList)
        {
            ReadyToActivateAbilityList = readyToActivateAbilityList;
            ReadyToDeactivateAbilityList = readyToDeactivateAbilityList;
            // This is decided once from the list counts; anything added to the lists later doesn't
            // change it.
            IsRequiredToUpdate = (ReadyToActivateAbilityList.Count > 0 || ReadyToDeactivateAbilityList.Count > 0);
        }
        
        /// <summary>
        /// Activations run before deactivations, so an ability in both lists ends up inactive. The
        /// flag is then cleared, so a second call does nothing, while the lists stay readable.
        /// </summary>
        public void UpdateStatus()
        {
            if (!IsRequiredToUpdate)
            {
                return;
            }
            
            ReadyToActivateAbilityList.ForEach(ability => ability.Activate(true));
            ReadyToDeactivateAbilityList.ForEach(ability => ability.Activate(false));

            IsRequiredToUpdate = false;
        }
    }
}
