/*
 * Models one card in a battle: its controller and field slot, its damage-based life, its attack
 * counts and an ordered list of trigger and passive abilities. Stats are derived rather than
 * stored. Max life and power start from the card data and are folded through every active passive
 * ability, and current life is max life minus accumulated damage. Battle events enter through the
 * On... methods, and each one turns its event into a list of timing types and asks every trigger
 * ability, in list order, for a command to queue. Abilities enter through AddAbility, which
 * filters and re-sorts the list, and leave through the silence, lifetime and source-based expiry
 * checks followed by RemoveExpiredAbility. Cards are built by the static factories, and
 * TransformTo rebuilds the same card from new card data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Library;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.TimingInfo;
using Mana.Model.Card.Ability;

namespace Mana.Model.Card
{
    /// <summary>
    /// Implements the life interface it shares with players and deep cloning, so a battle state can
    /// be copied without the copy sharing mutable counters with the original.
    /// </summary>
    public class UserCard : ILifeModel, IDeepCloneable<UserCard>
    {
        /// <summary>
        /// Counters are held in GuardProperty.GuardUint wrappers. Getters read them through the
        /// wrapper's conversion to uint, setters write .Value, and DeepClone gives the copy new
        /// wrappers.
        /// </summary>
        private GuardProperty.GuardUint _ControllerUserId = new GuardProperty.GuardUint();
        private GuardProperty.GuardUint _FieldIndex = new GuardProperty.GuardUint();
        /// <summary>
        /// Life is stored as damage taken, not as remaining life. Current life is max life minus
        /// this value, so a change to max life through abilities moves current life with it.
        /// </summary>
        private GuardProperty.GuardUint _damage = new GuardProperty.GuardUint();
        private GuardProperty.GuardUint _attackCount = new GuardProperty.GuardUint();
        /// <summary>
        /// Attacks allowed this turn. _UpdateCardInfo sets it to 1, and CanAttack and
        /// HasRemainAttackCount compare _attackCount with it.
        /// </summary>
        private GuardProperty.GuardUint _maxAttackCount = new GuardProperty.GuardUint();
        /// <summary>
        /// Kept sorted by _SortAbilityList after every add, and silence expiry depends on positions
        /// in that order. _UpdateCardInfo replaces it with a new list rather than clearing it.
        /// </summary>
        private List<AbilityBase> _abilityList;
        /// <summary>
        /// Set by DestroyCreature. It makes IsDead true regardless of life, even for terrain, and
        /// only _UpdateCardInfo clears it.
        /// </summary>
        private bool _isDestroyed = false;
        /// <summary>
        /// Turns since the card was placed or rebuilt. While it is below
        /// Config.SUMMONING_SICKNESS_TURN_THRESHOLD, the card has summoning sickness unless it has
        /// haste.
        /// </summary>
        private uint _elapsedTurnNum = 0;
        /// <summary>
        /// Next index handed to a new trigger ability. _Create sets it to 0 but _UpdateCardInfo
        /// does not, so after TransformTo the new triggers get fresh indices, and passives that
        /// point at an old index no longer find their trigger.
        /// </summary>
        private uint _triggerAbilityIndex = 0;

        public UserCard()
        { }

        /// <summary>
        /// Both ids are read from the current CardInfo, so they change after TransformTo.
        /// </summary>
        public uint CardId
        {
            get
            {
                return CardInfo.ID;
            }
        }

        public uint CardStatusId
        {
            get { return CardInfo.CardStatusId; }
        }

        /// <summary>
        /// Checked by _Create against Config.Card.SequentialID.FIRST_ATTACK_USER_START_ID.
        /// TerrainOnEnterBattleField compares it to tell whether a placed terrain is the
        /// controller's own.
        /// </summary>
        public uint SequentialCardId { get; private set; }

        /// <summary>
        /// Set from battleInfo.IsSelfUser for the target user, at creation and on every
        /// ChangeUserAndFieldIndex.
        /// </summary>
        public bool IsSelfCard { get; private set; }

        /// <summary>
        /// An active haste passive lifts sickness outright. Otherwise sickness lasts until
        /// IncrementElapsedTurnNum has raised the turn count to the threshold; with a threshold of
        /// 1, for example, a newly placed card stays sick until its first increment.
        /// </summary>
        public bool IsSummoningSickness
        {
            get
            {
                if (HasHaste())
                {
                    return false;
                }
                return _elapsedTurnNum < Config.SUMMONING_SICKNESS_TURN_THRESHOLD;
            }
        }
        public uint ControllerUserId
        {
            get
            {
                return _ControllerUserId; 
            }
            private set
            {
                _ControllerUserId.Value = value;
            }
        }
        public uint FieldIndex
        {
            get 
            {
                return _FieldIndex; 
            }
            set
            {
                _FieldIndex.Value = value;
            }
        }
        /// <summary>
        /// Side of the target user given at creation or on the last move. DeepClone replaces it
        /// with a clone made through the same cache.
        /// </summary>
        public Side CurrentSide { get; private set; }

        /// <summary>
        /// Counts calls to TransformTo. _Create starts it at 0 and _UpdateCardInfo leaves it
        /// unchanged.
        /// </summary>
        public uint TransformCount { get; private set; }
        public CardInfo CardInfo { get; private set; }


        /// <summary>
        /// Builds the CardInfo from the id and then creates the card. ControllerUserId comes from
        /// controllerUserId, while IsSelfCard and CurrentSide come from targetUserId.
        /// </summary>
        public static UserCard CreateByCardId(uint controllerUserId, uint sequentialCardId, uint cardId, uint targetUserId, uint targetFieldIndex, BattleInfo battleInfo)
        {
            var cardInfo = CardInfo.Create(cardId);
            return _Create(controllerUserId, sequentialCardId, cardInfo, targetUserId, targetFieldIndex, battleInfo);
        }

        /// <summary>
        /// Same as CreateByCardId, but uses the given CardInfo as it is instead of building one
        /// from an id.
        /// </summary>
        public static UserCard CreateByCardInfo(uint controllerUserId, uint sequentialCardId, CardInfo cardInfo, uint targetUserId, uint targetFieldIndex, BattleInfo battleInfo)
        {
            var userCard = _Create(controllerUserId, sequentialCardId, cardInfo, targetUserId, targetFieldIndex, battleInfo);
            userCard.CardInfo = cardInfo;
            return userCard;
        }

        /// <summary>
        /// Returns the card's own list, not a copy.
        /// </summary>
        public List<AbilityBase> AbilityList
        {
            get
            {
                return _abilityList;
            }
        }

        /// <summary>
        /// Abilities not flagged built-in, as opposed to those _UpdateCardInfo creates from the
        /// card's own skills. A new list is built on each call.
        /// </summary>
        public List<AbilityBase> AcquiredAbilityList
        {
            get
            {
                return _abilityList.FindAll(a => !a.IsBuiltin);
            }
        }

        public UserCard ShallowClone()
        {
            // shallowCloneだし、まあ実態はキャストする必要はないが、
            // 他のModelとの実装の一貫性のため
            return (UserCard)this.MemberwiseClone();
        }

        /// <summary>
        /// Takes this card's copy from cloneCache, which is also passed on to the side and ability
        /// clones. The members replaced here are the ones the copy must not share with the
        /// original: the side, the ability list with each ability deep-cloned, and every GuardUint
        /// counter, rebuilt from its current value.
        /// </summary>
        public UserCard DeepClone(CloneCache cloneCache)
        {
            //Battleコンテキストの影響を受けないメンバは、シャローコピー
            UserCard cloneUserCard = cloneCache.GetCloneOrCache(this);
            cloneUserCard.CurrentSide = cloneUserCard.CurrentSide.DeepClone(cloneCache);
            cloneUserCard._abilityList = _abilityList.Select(a => a.DeepClone(cloneCache)).ToList();
            cloneUserCard._ControllerUserId = new GuardProperty.GuardUint(this.ControllerUserId);
            cloneUserCard._FieldIndex = new GuardProperty.GuardUint(this.FieldIndex);
            cloneUserCard._damage = new GuardProperty.GuardUint((uint)_damage);
            cloneUserCard._attackCount = new GuardProperty.GuardUint((uint)_attackCount);
            cloneUserCard._maxAttackCount = new GuardProperty.GuardUint((uint)_maxAttackCount);
            return cloneUserCard;
        }

        /// <summary>
        /// Moves the card to a new controller and slot. Resetting the elapsed turn count, which is
        /// the default, puts the card back under summoning sickness unless it has haste. When the
        /// controller actually changes and it is now the new controller's turn, Activate is called
        /// on each haste passive with true if the card has no attacks left; a card that already
        /// attacked this turn passes true.
        /// </summary>
        public void ChangeUserAndFieldIndex(uint targetUserId, uint targetFieldIndex, BattleInfo battleInfo, bool isResetElapsedTurnNum=true)
        {
            uint beforeUserId = this.ControllerUserId;
            this.ControllerUserId = targetUserId;
            this.IsSelfCard = battleInfo.IsSelfUser(targetUserId);
            this.FieldIndex = targetFieldIndex;
            this.CurrentSide = battleInfo.GetSideByUserId(targetUserId);
            if (isResetElapsedTurnNum)
            {
                _elapsedTurnNum = 0;
            }

            if (beforeUserId != targetUserId && battleInfo.IsUserTurn(targetUserId))
            {
                _PassiveAbilityList.ForEach(
                    ability =>
                    {
                        if (ability is HasteAbility)
                        {
                            ability.Activate(!HasRemainAttackCount());
                        }
                    });
            }

        }

        /// <summary>
        /// Post-increment, so the first call returns 0 and the next returns 1. The value identifies
        /// a trigger ability for GetTriggerAbility and for the passives it grants.
        /// </summary>
        public uint GetAndIncrementTriggerAbilityIndex()
        {
            return _triggerAbilityIndex++;
        }

        /// <summary>
        /// Null is refused, and trigger abilities are always accepted, even repeats. A passive is
        /// refused when it is a ChangeParameterAbility with no parameter difference, or when
        /// IsSameAbility matches a passive the card already has. Any other ability type trips
        /// MANA_ASSERT.Fail and, if that returns, is refused.
        /// </summary>
        public bool CanAddAbility(AbilityBase ability)
        {
            if (ability == null)
            {
                return false;
            }

            if (ability is UserCardTriggerAbility)
            {
                return true;
            }
            else if (ability is UserCardPassiveAbility)
            {
                var passiveAbility = (UserCardPassiveAbility)ability;

                if (passiveAbility is ChangeParameterAbility && !((ChangeParameterAbility)passiveAbility).HasParameterDiff())
                {
                    return false;
                }

                if (!_PassiveAbilityList.Exists(_passiveAbility => _passiveAbility.IsSameAbility(passiveAbility)))
                {
                    return true;
                }
            }
            else
            {
                MANA_ASSERT.Fail(Config.ErrorCode.NOT_IMPLEMENTED, "Unknown Ability:" + ability.GetType().Name);
            }
            return false;
        }

        /// <summary>
        /// Only what CanAddAbility accepts is added, so null and duplicate passives are dropped
        /// without notice. OnAdded runs after the re-sort, when the ability is already in its final
        /// position.
        /// </summary>
        public void AddAbility(AbilityBase ability)
        {
            if (!CanAddAbility(ability))
            {
                return;
            }
            _abilityList.Add(ability);
            _SortAbilityList();
            ability.OnAdded();
        }

        /// <summary>
        /// The expiry methods only mark abilities; this call takes every marked ability out of the
        /// list.
        /// </summary>
        public void RemoveExpiredAbility()
        {
            _abilityList.RemoveAll((AbilityBase ab) => ab.IsExpired);
        }

        /// <summary>
        /// Asserts non-null. Removing an ability that is not in the list changes nothing.
        /// </summary>
        public void RemoveAbility(AbilityBase ability)
        {
            MANA_ASSERT.IsNotNull(ability, "ability must not be null.");
            _abilityList.Remove(ability);
        }

        /// <summary>
        /// 後に追加された沈黙アビリティによって影響を受けるアビリティを全て失効する。
        /// </summary>
        public void CheckAndExpireSilencedAbility()
        {
            // FindLastIndex returns -1 when there is no silence, and Take(-1) yields nothing, so
            // nothing expires. Otherwise only abilities before the last silence in sorted order
            // are considered; in a list [trigger A, passive B, silence, passive C], A and B can
            // expire but C cannot.
            var lastSilenceAbilityIndex = _abilityList.FindLastIndex(ability => ability is SilenceAbility);
            // _CanExpireBySilence picks which of the earlier abilities are affected.
            var silencedAbilities = _abilityList.Take(lastSilenceAbilityIndex).Where(ability => _CanExpireBySilence(ability)).ToList();
            silencedAbilities.ForEach(ability => ability.Expire());
        }

        /// <summary>
        /// Marks passives whose source no longer supports them. User-sourced passives go through
        /// _IsExpireAbilityForUser, card-sourced ones through _IsExpireAbilityForUserCard, and
        /// passives with neither source are kept. A dead card is skipped entirely.
        /// </summary>
        public void CheckAndExpirePassiveAbility(BattleInfo battleInfo)
        {
            if (this.IsDead())
            {
                return;
            }

            _PassiveAbilityList.Where((UserCardPassiveAbility ability) =>
            {
                  // A passive is expected to carry a user source or a card source, not both;
                  // carrying both trips an assertion.
                  if (ability.HasSourceUserId() && ability.AbilitySourceUserCard != null)
                  {
                      MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "playerとuserCardの両方に付与されているabilityは想定されていません");
                  }

                  if (ability.HasSourceUserId())
                  {
                      return _IsExpireAbilityForUser(battleInfo, ability);
                  }
                  else if (ability.AbilitySourceUserCard != null)
                  {
                      return _IsExpireAbilityForUserCard(battleInfo, ability);
                  }
                  else
                {
                    return false;
                }
            }).ToList()
            .ForEach(ability => ability.Expire());
        }

        /// <summary>
        /// Expires the passive when this card's controller and slot are no longer among the targets
        /// the sub-skill picks from the source user, or when that user is not awake. The field
        /// index 9999u is passed to the target query as given.
        /// </summary>
        private bool _IsExpireAbilityForUser(BattleInfo battleInfo, UserCardPassiveAbility ability)
        {
            var skillTarget = SkillTargetFactory.Build(ability.subSkill.targetType);
            BattleTargetInfo targetInfoList = skillTarget.GetBattleTargetInfo(battleInfo, ability.AbilitySourceUserId.Value, 9999u);
            if (!targetInfoList.ContainsFieldIndex(ControllerUserId, FieldIndex))
            {
                return true;
            }

            if (battleInfo.GetUserByUserId(ability.AbilitySourceUserId.Value).IsAwake)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps the passive only while all of the following hold. This card's slot must still be
        /// among the sub-skill's targets seen from the source card's current controller and slot.
        /// The source card must still be held by its controller and alive. Its trigger at
        /// ability.triggerAbilityIndex must exist, not be expired and be active. A source card
        /// rebuilt by TransformTo fails the trigger check, because its triggers have new indices.
        /// </summary>
        private bool _IsExpireAbilityForUserCard(BattleInfo battleInfo, UserCardPassiveAbility ability)
        {
            var abilitySourceCard = ability.AbilitySourceUserCard;

            var skillTarget = SkillTargetFactory.Build(ability.subSkill.targetType);
            BattleTargetInfo targetInfoList = skillTarget.GetBattleTargetInfo(battleInfo, abilitySourceCard.ControllerUserId, abilitySourceCard.FieldIndex);
            if (!targetInfoList.ContainsFieldIndex(ControllerUserId, FieldIndex))
            {
                return true;
            }

            BattleUser controllerUser = battleInfo.GetUserByUserId(abilitySourceCard.ControllerUserId);

            if (!controllerUser.HasUserCard(abilitySourceCard))
            {
                return true;
            }

            if (abilitySourceCard.IsDead())
            {
                return true;
            }

            UserCardTriggerAbility abilityUserCardtrigger = abilitySourceCard.GetTriggerAbility(ability.triggerAbilityIndex);
            if (abilityUserCardtrigger == null)
            {
                return true;
            }
            if (abilityUserCardtrigger.IsExpired || !abilityUserCardtrigger.IsActive)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as CreateTriggerAbilityStatus, but also calls UpdateStatus on the result before
        /// returning it.
        /// </summary>
        public UserCardTriggerAbilityStatus UpdateTriggerAbilityStatus(BattleInfo battleInfo)
        {
            var userCardTriggerAbilityStatus = CreateTriggerAbilityStatus(battleInfo);
            userCardTriggerAbilityStatus.UpdateStatus();
            return userCardTriggerAbilityStatus;
        }

        /// <summary>
        /// Filters the trigger abilities twice against the current battle state: once for those
        /// ready to activate and once for those ready to deactivate. Both lists keep ability-list
        /// order.
        /// </summary>
        public UserCardTriggerAbilityStatus CreateTriggerAbilityStatus(BattleInfo battleInfo)
        {
            var activateTriggerAbilityList = _TriggerAbilityList.Where(ability => ability.IsReadyToActivate(battleInfo)).ToList();
            var deactivateTriggerAbilityList = _TriggerAbilityList.Where(ability => ability.IsReadyToDeactivate(battleInfo)).ToList();
            return new UserCardTriggerAbilityStatus(activateTriggerAbilityList, deactivateTriggerAbilityList);
        }

        /// <summary>
        /// Same as CreatePassiveAbilityStatus, but also calls UpdateStatus on the result before
        /// returning it.
        /// </summary>
        public UserCardPassiveAbilityStatus UpdatePassiveAbilityStatus(BattleInfo battleInfo)
        {
            var userCardPassiveAbilityStatus = CreatePassiveAbilityStatus(battleInfo);
            userCardPassiveAbilityStatus.UpdateStatus();
            return userCardPassiveAbilityStatus;
        }

        /// <summary>
        /// Works like CreateTriggerAbilityStatus, but over the passive abilities.
        /// </summary>
        public UserCardPassiveAbilityStatus CreatePassiveAbilityStatus(BattleInfo battleInfo)
        {
            var activatePassiveAbilityList = _PassiveAbilityList.Where(ability => ability.IsReadyToActivate(battleInfo)).ToList();
            var deactivatePassiveAbilityList = _PassiveAbilityList.Where(ability => ability.IsReadyToDeactivate(battleInfo)).ToList();
            return new UserCardPassiveAbilityStatus(activatePassiveAbilityList, deactivatePassiveAbilityList);
        }

        /// <summary>
        /// Builds a new list on every call, filtered from _abilityList in its order. The list is
        /// new but the abilities are the same objects, so calling Expire or Activate through it
        /// affects the card.
        /// </summary>
        private List<UserCardTriggerAbility> _TriggerAbilityList
        {
            get
            {
                return _abilityList.Where(ability => ability is UserCardTriggerAbility).Select(a => (UserCardTriggerAbility)a).ToList();
            }
        }

        /// <summary>
        /// New typed list of the passives on every call, in _abilityList order, holding the same
        /// ability objects.
        /// </summary>
        private List<UserCardPassiveAbility> _PassiveAbilityList
        {
            get
            {
                return _abilityList.Where(ability => ability is UserCardPassiveAbility).Select(a => (UserCardPassiveAbility)a).ToList();
            }
        }

        /// <summary>
        /// Sets the attacks used this turn back to 0, so CanAttack and HasRemainAttackCount allow
        /// attacking again.
        /// </summary>
        public void RecoverFromAttackedStatus()
        {
            _attackCount.Value = 0;
        }

        /// <summary>
        /// Marks the card dead without touching its damage; IsDead checks this flag first.
        /// </summary>
        public void DestroyCreature()
        {
            _isDestroyed = true;
        }

        /// <summary>
        /// Moves life to the given value by adding the gap to damage; with current life 5 and life
        /// 3, damage rises by 2.
        /// </summary>
        public void ChangeLife(uint life)
        {
            uint diff = GetCurrentLife() - life;
            _damage.Value += diff;
        }

        /// <summary>
        /// When shouldApplyReduceAndBarrierDamage is true, the damage first passes through the
        /// strongest reduction and then through every barrier in turn, and each flag records
        /// whether its step lowered the amount. For example, 6 damage reduced to 4 and then
        /// barriered to 0 adds 0 and sets both flags. With false, the raw amount is added and both
        /// flags stay false.
        /// </summary>
        public ApplyDamageResult ApplyDamage(uint damage, bool shouldApplyReduceAndBarrierDamage = true)
        {
            bool isReducedDamage = false;
            bool isBarrierDamage = false;
            if (shouldApplyReduceAndBarrierDamage)
            {
                var damageBeforeReduce = damage;
                damage = _ReducedDamage(damage);
                if (damage < damageBeforeReduce)
                {
                    isReducedDamage = true;
                }

                var damageBeforeBarrier = damage;
                damage = _BarrierDamage(damage);
                if (damage < damageBeforeBarrier)
                {
                    isBarrierDamage = true;
                }
            }

            // Damage accumulates without a cap, and GetCurrentLife clamps the resulting life at 0.
            _damage.Value += damage;

            var applyDamageResult = new ApplyDamageResult(damage, isReducedDamage, isBarrierDamage);
            return applyDamageResult;
        }

        /// <summary>
        /// Lowers damage by the heal amount, stopping at 0, so life never goes above max life;
        /// damage 3 healed by 5 leaves damage 0.
        /// </summary>
        public void ApplyHeal(uint healValue)
        {
            int nextLife = (int)(uint)_damage - (int)healValue;
            if (nextLife < 0)
            {
                nextLife = 0;
            }
            _damage.Value = (uint)nextLife;
        }

        /// <summary>
        /// Sets damage so that life equals the target under the current max life. Max life 6 and
        /// target 4 give damage 2, and a target above max life gives damage 0, which means full
        /// life.
        /// </summary>
        public void ChangeLifeToSpecificValue(uint nextLifeValue)
        {
            int nextDamageValue = (int)this.GetCurrentMaxLife() - (int)nextLifeValue;
            if (nextDamageValue < 0)
            {
                nextDamageValue = 0;
            }
            _damage.Value = (uint)nextDamageValue;
        }

        /// <summary>
        /// Works in signed numbers, so damage above max life yields 0 instead of a wrapped value;
        /// max life 4 with damage 6 gives 0.
        /// </summary>
        public uint GetCurrentLife()
        {
            var maxLife = (int)GetCurrentMaxLife();
            var damage = (int)(long)_damage;
            return (uint)System.Math.Max(0, maxLife - damage);
        }

        public uint GetCost()
        {
            return CardInfo.Cost;
        }

        /// <summary>
        /// A destroyed card is dead whatever its life or type. Otherwise a non-terrain card dies at
        /// 0 life, since life is unsigned and the &lt;= 0 test means 0, while terrain can only die
        /// through DestroyCreature.
        /// </summary>
        public bool IsDead()
        {
            if (_isDestroyed)
            {
                return true;
            }

            // 地形は0以下になっても死なない
            if ((GetCurrentLife() <= 0) && !IsTerrain())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears all damage, so life returns to the current max life.
        /// </summary>
        public void FullyRecoverLife()
        {
            _damage.Value = 0;
        }

        /// <summary>
        /// Any one of the following checks rules out attacking: dead, summoning sick, frozen,
        /// unattackable, or no attacks left this turn. With the default maximum of 1 attack and 1
        /// attack already made, the last check fails.
        /// </summary>
        public bool CanAttack()
        {
            if (IsDead())
            {
                return false;
            }

            if (IsSummoningSickness)
            {
                return false;
            }

            if (HasFrozen())
            {
                return false;
            }
            
            if (HasUnattackable())
            {
                return false;
            }

            if (_attackCount >= _maxAttackCount)
            {
                return false;
            }

            return true;
        }

        public bool IsCreature()
        {
            return CardInfo.IsCreature();
        }

        public bool IsSorcery()
        {
            return CardInfo.IsSorcery();
        }

        public bool IsTerrain()
        {
            return CardInfo.IsTerrain();
        }

        /// <summary>
        /// Each of the Has... checks below looks only at active passives of one type, and inactive
        /// ones are ignored.
        /// </summary>
        public bool HasHaste()
        {
            return _PassiveAbilityList.Any(ability => ability.IsActive && (ability is HasteAbility));
        }
        public bool HasReduceDamage()
        {
            return _PassiveAbilityList.Any(ability => ability.IsActive && (ability is ReduceDamageAbility));
        }

        public bool HasBarrier()
        {
            return _PassiveAbilityList.Any(ability => ability.IsActive && (ability is BarrierAbility));
        }

        public bool HasTaunt()
        {
            return _PassiveAbilityList.Any(ability => ability.IsActive && (ability is TauntAbility));
        }

        public bool HasStealth()
        {
            return _PassiveAbilityList.Any(ability => ability.IsActive && (ability is StealthAbility));
        }

        public bool HasFrozen()
        {
            return _PassiveAbilityList.Any(ability => ability.IsActive && (ability is FrozenAbility));
        }

        public bool HasIndestructible()
        {
            return _PassiveAbilityList.Any(ability => ability.IsActive && (ability is IndestructibleAbility));
        }

        public bool HasUnblockable()
        {
            return _PassiveAbilityList.Any(ability => ability.IsActive && (ability is UnblockableAbility));
        }

        public bool HasGuts()
        {
            return _PassiveAbilityList.Any(ability => ability.IsActive && (ability is GutsAbility));
        }

        /// <summary>
        /// Asks each trigger whether it would run at the given timing with no timing info, and one
        /// match is enough.
        /// </summary>
        public bool HasDeathRattle()
        {
            return _TriggerAbilityList.Any(ability => ability.CanExecute(TimingType.DeathRattle, null));
        }

        public bool HasAuraAbility()
        {
            return _TriggerAbilityList.Any(ability => ability.CanExecute(TimingType.AuraCheck, null));
        }

        /// <summary>
        /// True when any active trigger cannot run at the INVALID, AuraCheck, DeathRattle or
        /// BattleCry timings, each tested with no timing info.
        /// </summary>
        public bool HasTriggerIconAbility()
        {
            return AbilityList.Where(ability => (ability is UserCardTriggerAbility))
                .Select(ability => (UserCardTriggerAbility)ability)
                .Any(ability => ability.IsActive
                    && !ability.CanExecute(TimingType.INVALID, null)
                    && !ability.CanExecute(TimingType.AuraCheck, null)
                    && !ability.CanExecute(TimingType.DeathRattle, null)
                    && !ability.CanExecute(TimingType.BattleCry, null));
        }

        public bool HasUnattackable()
        {
            return _PassiveAbilityList.Any(ability => ability.IsActive && (ability is UnattackableAbility));
        }

        public uint GetDamage()
        {
            return _damage;
        }

        /// <summary>
        /// Folds the base power through every active passive in list order, then clamps the result
        /// at 0; a fold that gives -2 returns 0.
        /// </summary>
        public uint GetCurrentPower()
        {
            var currentPower = _GetCurrentPower((int)CardInfo.Power);
            if(currentPower < 0)
            {
                currentPower = 0;
            }
            return (uint)currentPower;
        }

        /// <summary>
        /// Folds the base toughness through every active passive in list order. The result feeds
        /// GetCurrentLife and ChangeLifeToSpecificValue.
        /// </summary>
        public uint GetCurrentMaxLife()
        {
            var maxLife = _GetCurrentMaxLife((int)CardInfo.Toughness);
            return (uint)maxLife;
        }

        /// <summary>
        /// Rebuilds the card from the new data, which clears damage, attack counts, the destroyed
        /// flag, elapsed turns and every ability including acquired ones, then counts the
        /// transform. Controller, slot, side and SequentialCardId are kept.
        /// </summary>
        public void TransformTo(CardInfo cardInfo, BattleInfo battleInfo)
        {
            _UpdateCardInfo(cardInfo, battleInfo);
            TransformCount++;
        }

        /// <summary>
        /// Every On... handler follows one pattern: it lists the timing types the event means from
        /// this card's point of view, then lets _ExecuteAbility collect the resulting commands. For
        /// a spell, CastingSpell is listed along with SelfCastingSpell or EnemyCastingSpell,
        /// depending on the caster's user id.
        /// </summary>
        public Queue<ILogicCommand> OnCastingSpell(BattleInfo battleInfo, BattleUser castingUser)
        {
            var timingTypeList = new List<TimingType>();
            timingTypeList.Add(TimingType.CastingSpell);
            if ((castingUser.UserId == ControllerUserId))
            {
                timingTypeList.Add(TimingType.SelfCastingSpell);
            }
            else
            {
                timingTypeList.Add(TimingType.EnemyCastingSpell);
            }
            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        /// <summary>
        /// Runs only AuraCheck and passes groupId through to each trigger.
        /// </summary>
        public Queue<ILogicCommand> OnAuraCheck(BattleInfo battleInfo, uint groupId)
        {
            return _ExecuteAbility(battleInfo, TimingType.AuraCheck, groupId);
        }

        /// <summary>
        /// The timing types depend on who was placed. For this card itself, BattleCry is added only
        /// when it was summoned. For another card of the same controller, the on-this-terrain types
        /// are added when this card is terrain in the same slot. Any other card is treated as an
        /// enemy card. The terrain in the placed card's slot, looked up under that card's
        /// controller, goes to the triggers together with the choice target info.
        /// </summary>
        public Queue<ILogicCommand> CreatureOnEnterBattleField(BattleInfo battleInfo, UserCard placedUserCard, bool isSummon, BattleTargetInfo choiceBattleTargetInfo)
        {
            var timingTypeList = new List<TimingType>();
            timingTypeList.Add(TimingType.CreatureEnterBattleField);
            timingTypeList.Add(TimingType.SpecifiedTribeCreatureEnterBattleField);
            if (placedUserCard == this)
            {
                if (isSummon)
                {
                    timingTypeList.Add(TimingType.BattleCry);
                }
            }
            else if (placedUserCard.ControllerUserId == ControllerUserId)
            {
                timingTypeList.Add(TimingType.OtherSelfCreatureEnterBattleField);
                timingTypeList.Add(TimingType.OtherSelfSpecifiedTribeCreatureEnterBattleField);
                if (isSummon)
                {
                    timingTypeList.Add(TimingType.OtherSelfCreatureSummonedTerrainIsSpecifiedElement);
                }

                if ((IsTerrain() && (FieldIndex == placedUserCard.FieldIndex)))
                {
                    timingTypeList.Add(TimingType.CreatureEnterOnThisTerrain);
                    if (isSummon)
                    {
                        timingTypeList.Add(TimingType.CreaureSummonOnThisTerrain);
                    }
                }
            }
            else
            {
                timingTypeList.Add(TimingType.OtherEnemyCreatureEnterBattleField);
                timingTypeList.Add(TimingType.OtherEnemySpecifiedTribeCreatureEnterBattleField);
            }

            UserCard terrainUserCard = battleInfo.GetUserByUserId(placedUserCard.ControllerUserId).GetTerrainUserCardByFieldIndex(placedUserCard.FieldIndex);

            return _ExecuteAbility(battleInfo, timingTypeList, new CreatureOnEnterBattleFieldTimingInfo(placedUserCard, terrainUserCard, choiceBattleTargetInfo));
        }

        /// <summary>
        /// The placed terrain counts as self when the terrain in this card's controller's slot with
        /// the same field index has the placed card's SequentialCardId. Otherwise, including when
        /// that slot is empty, it counts as enemy.
        /// </summary>
        public Queue<ILogicCommand> TerrainOnEnterBattleField(BattleInfo battleInfo, UserCard placedUserCard)
        {
            var timingTypeList = new List<TimingType>();
            timingTypeList.Add(TimingType.CreateTerrain);
            timingTypeList.Add(TimingType.CreateTerrainIsSpecifiedElement);

            UserCard selfTerrainUserCard = battleInfo.GetUserByUserId(ControllerUserId).GetTerrainUserCardByFieldIndex(placedUserCard.FieldIndex);
            if ((selfTerrainUserCard != null) && (selfTerrainUserCard.SequentialCardId == placedUserCard.SequentialCardId))
            {
                timingTypeList.Add(TimingType.CreateSelfTerrain);
                timingTypeList.Add(TimingType.CreateSelfTerrainIsSpecifiedElement);
            }
            else
            {
                timingTypeList.Add(TimingType.CreateEnemyTerrain);
                timingTypeList.Add(TimingType.CreateEnemyTerrainIsSpecifiedElement);
            }

            return _ExecuteAbility(battleInfo, timingTypeList, new TerrainOnEnterBattleFieldTimingInfo(placedUserCard));
        }

        /// <summary>
        /// The destroyed model is cast to UserCard. If it is not terrain, the list stays empty and
        /// no trigger produces a command.
        /// </summary>
        public Queue<ILogicCommand> OnDestroyTerrain(BattleInfo battleInfo, ILifeModel destroyLifeModel)
        {
            var timingTypeList = new List<TimingType>();

            var userCard = (UserCard)destroyLifeModel;
            if (userCard.IsTerrain())
            {
                timingTypeList.Add(TimingType.TerrainDestroy);
                if (userCard.ControllerUserId == ControllerUserId)
                {
                    timingTypeList.Add(TimingType.SelfTerrainDestroy);
                }
                else
                {
                    timingTypeList.Add(TimingType.EnemyTerrainDestroy);
                }
            }
            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        /// <summary>
        /// DrawCard is always listed, plus SelfDrawCard or EnemyDrawCard depending on who drew.
        /// </summary>
        public Queue<ILogicCommand> OnDrawCard(BattleInfo battleInfo, uint drawCardUserId)
        {
            var timingTypeList = new List<TimingType>();
            timingTypeList.Add(TimingType.DrawCard);
            if (this.ControllerUserId == drawCardUserId)
            {
                timingTypeList.Add(TimingType.SelfDrawCard);
            }
            else
            {
                timingTypeList.Add(TimingType.EnemyDrawCard);
            }
            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        /// <summary>
        /// Runs EnemyDrawCard alone, without the check OnDrawCard makes on who drew.
        /// </summary>
        public Queue<ILogicCommand> OnEnemyDrawCard(BattleInfo battleInfo)
        {
            return _ExecuteAbility(battleInfo, TimingType.EnemyDrawCard);
        }

        /// <summary>
        /// A dead card ignores other deaths and returns an empty queue, but its own death still
        /// runs DeathRattle. For another card's death, the types split by whose card died. If this
        /// card is terrain and the dead card shared its controller and slot, the on-this-terrain
        /// types are added. Any other dead model leaves the list empty.
        /// </summary>
        public Queue<ILogicCommand> OnDie(BattleInfo battleInfo, ILifeModel diedLifeModel)
        {
            var timingTypeList = new List<TimingType>();
            if ((diedLifeModel != this) && this.IsDead())
            {
                return new Queue<ILogicCommand>();
            }
            

            if(diedLifeModel == this)
            {
                timingTypeList.Add(TimingType.DeathRattle);
            }
            else if (diedLifeModel is UserCard)
            {
                var userCard = (UserCard)diedLifeModel;
                timingTypeList.Add(TimingType.OtherCreatureDied);
                timingTypeList.Add(TimingType.OtherSpecifiedTribeCreatureDied);
                if (userCard.ControllerUserId == ControllerUserId)
                {
                    timingTypeList.Add(TimingType.OtherSelfCreatureDied);
                    timingTypeList.Add(TimingType.OtherSelfCreatureDiedWithoutArgsCardStatusId);
                    timingTypeList.Add(TimingType.OtherSelfSpecifiedTribeCreatureDied);
                    timingTypeList.Add(TimingType.OtherSelfCreatureDiedTerrainIsSpecifiedElement);
                }
                else
                {
                    timingTypeList.Add(TimingType.OtherEnemyCreatureDied);
                    timingTypeList.Add(TimingType.OtherEnemySpecifiedTribeCreatureDied);
                }

                if (IsTerrain() && (userCard.FieldIndex == FieldIndex) && (userCard.ControllerUserId == this.ControllerUserId))
                {
                    timingTypeList.Add(TimingType.CreatureOnThisTerrainDied);
                    timingTypeList.Add(TimingType.CreatureOnThisTerrainDiedWithoutArgsCardStatusId);
                }
            }

            // Looked up under the dead card's controller and slot; it stays null when the dead
            // model is not a card.
            UserCard terrainUserCard = null;
            if (diedLifeModel is UserCard)
            {
                terrainUserCard = battleInfo.GetUserByUserId(diedLifeModel.ControllerUserId).GetTerrainUserCardByFieldIndex(((UserCard)diedLifeModel).FieldIndex);
            }

            return _ExecuteAbility(battleInfo, timingTypeList, new OnDieTimingInfo(diedLifeModel, terrainUserCard));
        }

        /// <summary>
        /// AnyoneHealed is always listed, then the self or enemy variants depending on whether the
        /// healed card or player belongs to this card's controller. Any other model type throws.
        /// </summary>
        public Queue<ILogicCommand> OnHeal(BattleInfo battleInfo, ILifeModel healTargetLifeModel)
        {
            var timingTypeList = new List<TimingType>();
            timingTypeList.Add(TimingType.AnyoneHealed);
            if (healTargetLifeModel is UserCard)
            {
                var userCard = (UserCard)healTargetLifeModel;
                if (userCard.ControllerUserId == ControllerUserId)
                {
                    timingTypeList.Add(TimingType.SelfAnyoneHealed);
                    timingTypeList.Add(TimingType.SelfCreatureHealed);
                }
                else 
                {
                    timingTypeList.Add(TimingType.EnemyAnyoneHealed);
                    timingTypeList.Add(TimingType.EnemyCreatureHealed);
                }
            }
            else if (healTargetLifeModel is BattleUser)
            {
                if (((BattleUser)healTargetLifeModel).UserId == ControllerUserId)
                {
                    timingTypeList.Add(TimingType.SelfAnyoneHealed);
                    timingTypeList.Add(TimingType.SelfPlayerHealed);
                }
                else
                {
                    timingTypeList.Add(TimingType.EnemyAnyoneHealed);
                    timingTypeList.Add(TimingType.EnemyPlayerHealed);
                }
            }
            else
            {
                throw new Exception("healTargetLifeModel must be UserCard or BattleUser");
            }

            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        /// <summary>
        /// Self or enemy depends only on the attacker's controller, and OwnPreAttack is added when
        /// this card is the attacker. The defender does not affect the list.
        /// </summary>
        public Queue<ILogicCommand> OnPreAttack(BattleInfo battleInfo, ILifeModel attacker, ILifeModel defender)
        {
            var timingTypeList = new List<TimingType>();
            timingTypeList.Add(TimingType.AnyoneCreatutePreAttack);
            if (attacker.ControllerUserId == _ControllerUserId)
            {
                timingTypeList.Add(TimingType.SelfCreatutePreAttack);
            }
            else
            {
                timingTypeList.Add(TimingType.EnemyCreatutePreAttack);
            }

            if (attacker == this)
            {
                timingTypeList.Add(TimingType.OwnPreAttack);
            }
            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        /// <summary>
        /// The source and the target add types independently. A card source adds
        /// AnyCreatureDealDamage, and when that source is this card, the own-damage types aimed at
        /// enemies are added too. The target adds OwnDamage, other-card types or player types. This
        /// card hitting an enemy player gives AnyCreatureDealDamage, OwnCreatureDealDamage,
        /// OwnCreatureDealDamageToEnemyPlayer, AnyPlayerDamaged and EnemyPlayerDamaged.
        /// </summary>
        public Queue<ILogicCommand> OnDamage(BattleInfo battleInfo, ILifeModel damageSourceLifeModel, ILifeModel damageTargetLifeModel)
        {
            var timingTypeList = new List<TimingType>();

            if (damageSourceLifeModel is UserCard)
            {
                timingTypeList.Add(TimingType.AnyCreatureDealDamage);
                var userCard = (UserCard)damageSourceLifeModel;
                if (userCard == this)
                {
                    timingTypeList.Add(TimingType.OwnCreatureDealDamage);
                    if (damageTargetLifeModel is BattleUser)
                    {
                        var enemyUser = (BattleUser)damageTargetLifeModel;
                        if (enemyUser.UserId != ControllerUserId)
                        {
                            timingTypeList.Add(TimingType.OwnCreatureDealDamageToEnemyPlayer);
                        }
                    }
                    else if (damageTargetLifeModel is UserCard)
                    {
                        var enemyUserCard = (UserCard)damageTargetLifeModel;
                        if (enemyUserCard.ControllerUserId != ControllerUserId)
                        {
                            timingTypeList.Add(TimingType.OwnCreatureDealDamageToEnemyCreature);
                        }
                    }

                }
            }

            if (damageTargetLifeModel == this)
            {
                timingTypeList.Add(TimingType.OwnDamage);
            }
            else if (damageTargetLifeModel is UserCard)
            {
                timingTypeList.Add(TimingType.OtherCreatureDamaged);
                var userCard = (UserCard)damageTargetLifeModel;
                if (userCard.ControllerUserId == ControllerUserId)
                {
                    timingTypeList.Add(TimingType.OtherSelfCreatureDamaged);
                }
                else
                {
                    timingTypeList.Add(TimingType.OtherEnemyCreatureDamaged);
                }
            }
            else if (damageTargetLifeModel is BattleUser)
            {
                timingTypeList.Add(TimingType.AnyPlayerDamaged);
                var user = (BattleUser)damageTargetLifeModel;
                if (user.UserId == ControllerUserId)
                {
                    timingTypeList.Add(TimingType.SelfPlayerDamaged);
                }
                else
                {
                    timingTypeList.Add(TimingType.EnemyPlayerDamaged);
                }
            }
            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        /// <summary>
        /// Only the first matching branch applies: this card as attacker, this card as defender,
        /// then an attacker of this controller, then a defender of this controller. If this card
        /// attacks, survives and kills the defending card, OwnPostAttackIsWin is added.
        /// </summary>
        public Queue<ILogicCommand> OnPostAttack(BattleInfo battleInfo, ILifeModel attackerLifeModel, ILifeModel defenderLifeModel)
        {
            var timingTypeList = new List<TimingType>();
            timingTypeList.Add(TimingType.AnyoneCreatutePostAttack);

            // MEMO The attacker and the defender cannot become the same creature
            if (attackerLifeModel == this)
            {
                if (_IsAttackerCreatureWin(attackerLifeModel, defenderLifeModel))
                {
                    timingTypeList.Add(TimingType.OwnPostAttackIsWin);
                }
            }
            else if (defenderLifeModel == this)
            {
                if (_IsDefenderCreatureWin(attackerLifeModel, defenderLifeModel))
                {
                    timingTypeList.Add(TimingType.OwnPostAttackIsWin);
                }
            }
            else if (attackerLifeModel.ControllerUserId == ControllerUserId)
            {
                if (_IsAttackerCreatureWin(attackerLifeModel, defenderLifeModel))
                {
                    timingTypeList.Add(TimingType.OtherSelfPostAttackIsWin);
                }
            }
            else if (defenderLifeModel.ControllerUserId == ControllerUserId)
            {
                if (_IsDefenderCreatureWin(attackerLifeModel, defenderLifeModel))
                {
                    timingTypeList.Add(TimingType.OtherSelfPostAttackIsWin);
                }
            }

            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        /// <summary>
        /// The attacker wins only against a card: the attacker must be alive and the defending card
        /// dead. A dead player defender does not count.
        /// </summary>
        bool _IsAttackerCreatureWin(ILifeModel attackerLifeModel, ILifeModel defenderLifeModel)
        {
            return !attackerLifeModel.IsDead() && defenderLifeModel.IsDead() && defenderLifeModel is UserCard;
        }

        /// <summary>
        /// The defender wins when it is alive and the attacker is dead; the defender's type is not
        /// checked.
        /// </summary>
        bool _IsDefenderCreatureWin(ILifeModel attackerLifeModel, ILifeModel defenderLifeModel)
        {
            return !defenderLifeModel.IsDead() && attackerLifeModel.IsDead();
        }

        public Queue<ILogicCommand> OnSwap(BattleInfo battleInfo)
        {
            var timingTypeList = new List<TimingType>();
            timingTypeList.Add(TimingType.OnSwap);
            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        public Queue<ILogicCommand> OnMove(BattleInfo battleInfo)
        {
            var timingTypeList = new List<TimingType>();
            timingTypeList.Add(TimingType.OnMove);
            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        /// <summary>
        /// Only an increase produces timing types; unchanged or lower mana leaves the list empty.
        /// </summary>
        public Queue<ILogicCommand> OnChangeMana(BattleInfo battleInfo, BattleUser targetUser, int beforeMana, int afterMana)
        {
            var timingTypeList = new List<TimingType>();
            if (afterMana > beforeMana)
            {
                timingTypeList.Add(TimingType.OnIncreaseMana);
                if (targetUser.UserId == ControllerUserId)
                {
                    timingTypeList.Add(TimingType.OnIncreaseSelfMana);
                }
                else
                {
                    timingTypeList.Add(TimingType.OnIncreaseEnemyMana);
                }
            }
            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        /// <summary>
        /// Picks the own or other return type depending on whether the returned card is this one.
        /// </summary>
        public Queue<ILogicCommand> OnReturnCardToHand(BattleInfo battleInfo, UserCard targetUserCard)
        {
            var timingTypeList = new List<TimingType>();
            if (targetUserCard == this)
            {
                timingTypeList.Add(TimingType.OnReturnCardToHand);
            }
            else
            {
                timingTypeList.Add(TimingType.OnReturnOtherCardToHand);
            }
            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        /// <summary>
        /// Self or enemy depends on whether the attacking side's user is this card's controller.
        /// Triggers also receive an OnTurnStartTimingInfo.
        /// </summary>
        public Queue<ILogicCommand> OnTurnStart(BattleInfo battleInfo)
        {
            var timingTypeList = new List<TimingType>();
            timingTypeList.Add(TimingType.TurnStart);

            if (battleInfo.AttackingSide.UserId == ControllerUserId)
            {
                timingTypeList.Add(TimingType.SelfTurnStart);
            }
            else
            {
                timingTypeList.Add(TimingType.EnemyTurnStart);
            }

            return _ExecuteAbility(battleInfo, timingTypeList, new OnTurnStartTimingInfo());
        }

        /// <summary>
        /// Same split as OnTurnStart, but with no timing info.
        /// </summary>
        public Queue<ILogicCommand> OnTurnEnd(BattleInfo battleInfo)
        {
            var timingTypeList = new List<TimingType>();
            timingTypeList.Add(TimingType.TurnEnd);

            if (battleInfo.AttackingSide.UserId == ControllerUserId)
            {
                timingTypeList.Add(TimingType.SelfTurnEnd);
            }
            else
            {
                timingTypeList.Add(TimingType.EnemyTurnEnd);
            }

            return _ExecuteAbility(battleInfo, timingTypeList);
        }

        /// <summary>
        /// Lets each ability check its own lifetime. Abilities marked expired stay in the list
        /// until RemoveExpiredAbility runs.
        /// </summary>
        public void CheckLifeTimeAndExpireAbility(BattleInfo battleInfo)
        {
            foreach (var ability in _abilityList)
            {
                ability.CheckLifeTimeAndExpire(battleInfo);
            }
        }

        /// <summary>
        /// Sets controller, slot, side and ids before _UpdateCardInfo, because the abilities built
        /// there read ControllerUserId and this card. The assertion rejects a sequentialCardId
        /// below the first assigned id.
        /// </summary>
        static UserCard _Create(uint controllerUserId, uint sequentialCardId, CardInfo cardInfo, uint targetUserId, uint targetFieldIndex, BattleInfo battleInfo)
        {
            MANA_ASSERT.Assert(sequentialCardId >= Config.Card.SequentialID.FIRST_ATTACK_USER_START_ID, Config.ErrorCode.INVALID_PARAMETERS, "sequentialCardIdが設定されていません:" + sequentialCardId);

            var userCard = new UserCard();
            userCard.ControllerUserId = controllerUserId;
            userCard.SequentialCardId = sequentialCardId;

            userCard.IsSelfCard = battleInfo.IsSelfUser(targetUserId);
            userCard.FieldIndex = targetFieldIndex;
            userCard.CurrentSide = battleInfo.GetSideByUserId(targetUserId);

            userCard.TransformCount = 0;
            userCard._triggerAbilityIndex = 0;

            userCard._UpdateCardInfo(cardInfo, battleInfo);
            return userCard;
        }

        /// <summary>
        /// Resets the card to a fresh state for the given data and rebuilds the ability list. Each
        /// sub-skill of an OnCreated skill becomes a built-in passive made by
        /// PassiveAbilityFactory. Every other skill becomes one built-in trigger ability with the
        /// next trigger index. Each ability goes through AddAbility, so a rejected passive such as
        /// a duplicate is dropped.
        /// </summary>
        void _UpdateCardInfo(CardInfo cardInfo, BattleInfo battleInfo)
        {
            CardInfo = cardInfo;
            _damage.Value = 0; // NOTE カードタイプが変わるような技を食らったUserCardを想定してHPもリセット
            _attackCount.Value = 0;
            _maxAttackCount.Value = 1;
            _abilityList = new List<AbilityBase>();
            _isDestroyed = false;
            _elapsedTurnNum = 0;

            cardInfo.SkillList.ToList().ForEach(skill =>
            {
                if (skill.timingType == TimingType.OnCreated)
                {
                    var commandSource = Mana.Model.Battle.Command.CommandSource.BuildUserCardCommandSource(this,uint.MaxValue);
                    skill.subSkillList.ForEach(subSkill =>
                    {
                        var ability = PassiveAbilityFactory.Build(this.ControllerUserId, this, commandSource, subSkill, true, battleInfo.InternalRandom);
                        AddAbility(ability);
                    });
                }
                else
                {
                    var userCardTriggerAbilityInfo = new UserCardTriggerAbilityInfo(ControllerUserId, skill, this);
                    var triggerAbilityIndex = GetAndIncrementTriggerAbilityIndex();
                    var userCardTriggerAbility = new UserCardTriggerAbility(userCardTriggerAbilityInfo, triggerAbilityIndex, true);

                    AddAbility(userCardTriggerAbility);

                }
           });
        }

        /// <summary>
        /// Counted against _maxAttackCount by CanAttack and HasRemainAttackCount, and reset by
        /// RecoverFromAttackedStatus.
        /// </summary>
        public void IncrementAttackCount()
        {
            _attackCount.Value++;
        }

        /// <summary>
        /// Advances the card's own turn count, which ends summoning sickness at the threshold, and
        /// each ability's count.
        /// </summary>
        public void IncrementElapsedTurnNum()
        {
            _elapsedTurnNum++;
            AbilityList.ForEach((ability) => ability.IncrementElapsedTurnNum());
        }

        public bool HasRemainAttackCount()
        {
            return _attackCount < _maxAttackCount;
        }

        /// <summary>
        /// Finds a trigger by the index it got from GetAndIncrementTriggerAbilityIndex. Returns
        /// null when no trigger has that index, for example after TransformTo.
        /// </summary>
        public UserCardTriggerAbility GetTriggerAbility(uint triggerAbilityIndex)
        {
            return _TriggerAbilityList.FirstOrDefault(ability => ability.Index == triggerAbilityIndex);
        }

        /// <summary>
        /// These overloads all lead to the last one, passing no timing info and groupId 0 unless
        /// one is given.
        /// </summary>
        Queue<ILogicCommand> _ExecuteAbility(BattleInfo battleInfo, TimingType timingType, uint groupId=0)
        {
            return _ExecuteAbility(battleInfo, new List<TimingType> { timingType }, groupId);
        }

        Queue<ILogicCommand> _ExecuteAbility(BattleInfo battleInfo, List<TimingType> timingTypeList, uint groupId=0)
        {
            return _ExecuteAbility(battleInfo, timingTypeList, null, groupId);
        }

        /// <summary>
        /// Asks every trigger ability, in list order, about every timing type, in list order, and
        /// queues each non-null command. Two triggers A and B with types [X, Y] give commands in
        /// the order A-X, A-Y, B-X, B-Y, and an empty timing list gives an empty queue.
        /// </summary>
        Queue<ILogicCommand> _ExecuteAbility(BattleInfo battleInfo, List<TimingType> timingTypeList, ITimingInfo timingInfo, uint groupId=0)
        {
            var logicCommandQueue = new Queue<ILogicCommand>();
            _TriggerAbilityList.ForEach(ability =>
            {
                timingTypeList.ForEach(timingType =>
                {
                    ILogicCommand maybeCommand = ability.Execute(timingType, battleInfo, timingInfo, groupId);
                    if (maybeCommand != null)
                    {
                        logicCommandQueue.Enqueue(maybeCommand);
                    }
                });
            });
            return logicCommandQueue;
        }

        /// <summary>
        /// ユーザアビリティを後に持ってくることで、召喚時にnullのAbilitySource 付与するアビリティ
        /// e.g. アウタースペースより遅らせる必要があったのでやっています
        /// </summary>
        private void _SortAbilityList()
        {
            // Orders trigger abilities first, then passives with neither a source card nor a
            // source user, then passives that have a source. LINQ ordering is stable, so each
            // group keeps insertion order.
            _abilityList = (from ability in _abilityList
             orderby (ability is UserCardTriggerAbility) descending,
             (!(ability is UserCardPassiveAbility) ||
             (((UserCardPassiveAbility)ability).AbilitySourceUserCard == null &&
             ((UserCardPassiveAbility)ability).AbilitySourceUserId == null))
            descending
             select ability).ToList();
        }

        /// <summary>
        /// The cast below holds because AddAbility admits only trigger and passive abilities. A
        /// passive granted by a user has no source card, so it expires here too, while passives
        /// granted by other cards survive silence.
        /// </summary>
        bool _CanExpireBySilence(AbilityBase ability)
        {
            // 「習得アビリティ」は対応していないので、すべてのトリガーアビリティを失効させる
            if (ability is UserCardTriggerAbility)
            {
                return true;
            }

            var passiveAbility = (UserCardPassiveAbility)ability;
            // 「サマナーから削除されないパッシブアビリティ」もすべて失効させる
            if (passiveAbility.AbilitySourceUserCard == null)
            {
                return true;
            }
            
            // 「対象カードから削除されないパッシブアビリティ」は対象カードだけ失効させる
            if (passiveAbility.AbilitySourceUserCard == this)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Each active passive receives the value returned by the one before it, so the order set
        /// by _SortAbilityList is the order of application.
        /// </summary>
        int _GetCurrentMaxLife(int initialMaxLife)
        {
            return _PassiveAbilityList.Where(ability => ability.IsActive).Aggregate(initialMaxLife, (aggregatedMaxLife, passiveAbility) => passiveAbility.GetCalculatedMaxLife(aggregatedMaxLife));
        }

        /// <summary>
        /// Same fold as _GetCurrentMaxLife, applied to power; GetCurrentPower clamps the result.
        /// </summary>
        int _GetCurrentPower(int initialPower)
        {
            return _PassiveAbilityList.Where(ability => ability.IsActive).Aggregate(initialPower, (aggregatedPower, passiveAbility) => passiveAbility.GetCalculatedPower(aggregatedPower));
        }

        /// <summary>
        /// Only the one active reduction with the largest GetReduceValue applies, so several
        /// reductions do not stack. With none, the damage passes unchanged.
        /// </summary>
        uint _ReducedDamage(uint damage)
        {
            int currentDamage = (int)damage;
            var reduceDamageAbility = _PassiveAbilityList
                .Where(ability => ability.IsActive)
                .Where(ability => (ability is ReduceDamageAbility))
                .OrderByDescending(ability => ((ReduceDamageAbility)ability).GetReduceValue()).FirstOrDefault();
            if (reduceDamageAbility == null)
            {
                return damage;
            }

            currentDamage = ((ReduceDamageAbility)reduceDamageAbility).ReducedDamage(currentDamage);
            return (uint)currentDamage;
        }

        /// <summary>
        /// Unlike reductions, every active barrier applies in list order, each receiving the damage
        /// left by the one before it.
        /// </summary>
        uint _BarrierDamage(uint damage)
        {
            int currentDamage = (int)damage;
            _PassiveAbilityList
                .Where(ability => ability.IsActive)
                .Where(ability => (ability is BarrierAbility))
                .ToList().ForEach(ability =>
                {
                    currentDamage = ((BarrierAbility)ability).BarrierDamage(currentDamage);
                });
            return (uint)currentDamage;
        }
    }
}
