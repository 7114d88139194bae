/*
 * Performs the battle-state changes that logic commands need against one BattleInfo: destroy,
 * transform, return to hand, set life, damage and heal. It hands each change to the side or life
 * model that owns the target. Damage and heal also record mission-log figures and collect the card
 * abilities that react to the change. These reactions come back as queued ILogicCommand objects
 * and are not run here, so the caller decides when they execute. Every damage overload ends in the
 * list version, so all damage paths share one order: apply all damage, then queue attacking-side
 * reactions, then defending-side reactions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command {

    /// <summary>
    /// BattleLogicCommand 内で使用するコマンドAPI.
    /// </summary>
    public class LogicCommandAPI {

        private BattleInfo _battleInfo;
        private BattleTargetInfoIterator _battleTargetInfoIterator;

        public LogicCommandAPI(BattleInfo battleInfo) {
            _battleInfo = battleInfo;
            _battleTargetInfoIterator = new BattleTargetInfoIterator(battleInfo);
        }

        /// <summary>
        /// 対象が Creature なら Destroy する.
        /// </summary>
        /// <param name="battleTargetInfo">Battle target info.</param>
        public void DestroyCreature(BattleTargetInfo battleTargetInfo) {
            // The explicit Action<UserCard> cast fixes the delegate type passed to
            // ForEachCreatureUserCard.
            _battleTargetInfoIterator.ForEachCreatureUserCard(
                battleTargetInfo,
                (Action<UserCard>)(userCard => { userCard.DestroyCreature(); })
            );
        }

        /// <summary>
        /// 指定したクリーチャーを変身させる.
        /// </summary>
        /// <param name="transformTargetUserCard">変身対象クリーチャー.</param>
        /// <param name="transformTargetCardInfo">変身先クリーチャー.</param>
        public void TransformCreature(UserCard transformTargetUserCard, CardInfo transformTargetCardInfo) {
            // Finds the side by the card's ControllerUserId, and that side transforms the creature
            // in the card's FieldIndex slot.
            var side = _battleInfo.GetUserByUserId(transformTargetUserCard.ControllerUserId);
            side.TransformCreature(transformTargetUserCard.FieldIndex, transformTargetCardInfo, _battleInfo);
        }

        /// <summary>
        /// targetカードを手札に戻す.
        /// </summary>
        /// <param name="targetUserCard">Target user card.</param>
        public bool ReturnCardToHand(UserCard targetUserCard) {
            var side = _battleInfo.GetUserByUserId(targetUserCard.ControllerUserId);
            return side.ReturnCardToHand(targetUserCard);
        }

        public void ChangeLife(ILifeModel changeLifeTarget, uint life) {
            changeLifeTarget.ChangeLife(life);
        }

        /// <summary>
        /// Damage targetに対してDamageを与える.
        /// </summary>
        /// <param name="damageTargetLifeModel">Target.</param>
        /// <param name="damageValue">Damage value.</param>
        public DamageResult Damage(ILifeModel damageSourceLifeModel, ILifeModel damageTargetLifeModel, uint damageValue) {
            return Damage(new DamageLifeModelSet(damageSourceLifeModel, damageTargetLifeModel, damageValue));
        }

        public DamageResult Damage(DamageLifeModelSet damageLifeModelSet) {
            // Wraps the set in a one-element list, so GetSingleDamageResult finds exactly one
            // parameter along with the shared trigger queue.
            return Damage(new List<DamageLifeModelSet>(){ damageLifeModelSet })
                    .GetSingleDamageResult();
        }

        public DamageResultCollection Damage(List<DamageLifeModelSet> damageLifeModelSetList) {
            var damageMultiResult = new DamageResultCollection(new Queue<ILogicCommand>());

            // 与ダメージ処理
            damageLifeModelSetList.ForEach(damageLifeModelSet => {
                var damageTargetLifeModel = damageLifeModelSet.TargetLifeModel;
                uint damageValue = damageLifeModelSet.DamageValue;
                // The value ApplyDamage reports, not the requested damageValue, is what gets
                // recorded in both the result and the mission log.
                var applyDamageResult = damageTargetLifeModel.ApplyDamage(damageValue, true);
                damageMultiResult.AddResultParameter(
                    new DamageResultParameter(
                        applyDamageResult.damageValue,
                        applyDamageResult.isReduceDamage,
                        applyDamageResult.isBarrierDamage
                    )
                );

                // The mission log counts only damage to targets the self user does not control.
                // UserCard targets are logged by CardStatusId and BattleUser targets as guardian
                // damage, with the reported uint cast to int.
                if (!_battleInfo.IsSelfUser(damageTargetLifeModel.ControllerUserId)) {
                    if (damageTargetLifeModel is UserCard) {
                        _battleInfo.BattleMissionLogModel.AddDamageToUnit((damageTargetLifeModel as UserCard).CardStatusId, (int)applyDamageResult.damageValue);
                    } else if (damageTargetLifeModel is BattleUser) {
                        _battleInfo.BattleMissionLogModel.AddDamageToGuardian((int)applyDamageResult.damageValue);
                    }
                }
            });

            // 自分側カードの発動処理
            damageLifeModelSetList.ForEach(damageLifeModelSet => {
                // This second pass runs after every target has already taken its damage, so
                // reactions see the final life of all targets.
                var targetLifeModel = damageLifeModelSet.TargetLifeModel;
                uint targetBeforeLife = damageLifeModelSet.TargetBeforeLife;
                // A reaction is queued only when life actually fell below the value captured when
                // the set was built. For example, 10 before and 7 after triggers reactions; 10
                // before and 10 after triggers none.
                if (targetBeforeLife > targetLifeModel.GetCurrentLife()) {
                    var damageSourceLifeModel = damageLifeModelSet.SourceLifeModel;
                    // The attacking side's reactions for all targets are queued before any
                    // defending-side reaction.
                    _battleInfo.GetAttackingSideUser()
                               .TriggerUserCardOnDamage(_battleInfo, damageSourceLifeModel, targetLifeModel)
                               .ToList()
                               .ForEach(command => {
                                   damageMultiResult.EnqueueChildCommand(command);
                               });
                }
            });

            // 相手側カードの発動処理
            damageLifeModelSetList.ForEach(damageLifeModelSet => {
                // Uses the same life-drop test as the attacking pass, so defender reactions always
                // come after every attacker reaction in the queue.
                var targetLifeModel = damageLifeModelSet.TargetLifeModel;
                uint targetBeforeLife = damageLifeModelSet.TargetBeforeLife;
                if (targetBeforeLife > targetLifeModel.GetCurrentLife()) {
                    var damageSourceLifeModel = damageLifeModelSet.SourceLifeModel;
                    _battleInfo.GetDefenderSideUser()
                               .TriggerUserCardOnDamage(_battleInfo, damageSourceLifeModel, targetLifeModel)
                               .ToList()
                               .ForEach(command => {
                                   damageMultiResult.EnqueueChildCommand(command);
                               });
                }
            });

            return damageMultiResult;
        }

        /// <summary>
        /// HP回復
        /// </summary>
        public HealResult Heal(ILifeModel healSourceModel, ILifeModel healTargetLifeModel, uint healValue, bool triggerHeal = true) {
            var result = new Queue<ILogicCommand>();
            // Life is read as int so that healedLifeValue below is a signed difference.
            var beforeLifeValue = (int)healTargetLifeModel.GetCurrentLife();
            // A target at zero life is not healed: 0 stays 0, and healedLifeValue is 0.
            if (beforeLifeValue > 0) {
                healTargetLifeModel.ApplyHeal(healValue);
            }
            var afterLifeValue = (int)healTargetLifeModel.GetCurrentLife();
            // Actual gain, used only for the mission log. For example, 5 before and 8 after gives
            // 3, even if healValue was larger.
            var healedLifeValue = afterLifeValue - beforeLifeValue;
            // Reactions need both a real increase in life and triggerHeal; attacking-side
            // reactions are queued before defending-side ones.
            if (beforeLifeValue < healTargetLifeModel.GetCurrentLife() && triggerHeal) {
                _battleInfo.GetAttackingSideUser()
                           .TriggerUserCardOnHeal(_battleInfo, healTargetLifeModel)
                           .ToList()
                           .ForEach(command => {
                               result.Enqueue(command);
                           });
                _battleInfo.GetDefenderSideUser()
                           .TriggerUserCardOnHeal(_battleInfo, healTargetLifeModel)
                           .ToList()
                           .ForEach(command => {
                               result.Enqueue(command);
                           });
            }

            // HP回復ログ
            if (_battleInfo.IsSelfUser(healTargetLifeModel.ControllerUserId) && triggerHeal) {
                if (healTargetLifeModel is UserCard) {
                    _battleInfo.BattleMissionLogModel.AddHealToUnit(healedLifeValue);
                } else if (healTargetLifeModel is BattleUser) {
                    _battleInfo.BattleMissionLogModel.AddHealToGuardian(healedLifeValue);
                }
            }

            // Returns the requested healValue, not healedLifeValue.
            return new HealResult(healValue, result);
        }
    }
}
