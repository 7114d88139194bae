/*
 * Heals every non-terrain life model that the target info resolves to, one target at a time,
 * through the logic command API. Follow-up commands from each heal are collected into one child
 * queue. When a parent battle log exists, terrain targets are first removed from both log target
 * lists. Each heal amount, with a Dead or None result, is then written onto the matching guardian
 * or unit log target. The amounts are also split into a per-user list and a per-card list, which
 * together form the TargetValueSet carried by HealMultiCommandResultData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.BattleLog.Target;

namespace Mana.Model.Battle.Command {
    public class HealMultiCommand : LogicCommandBase {
        private HealMultiCommandBuildInfo _buildInfo;

        public HealMultiCommand (CommandBuildInfo commandBuildInfo) : base (commandBuildInfo) {
            // The explicit cast throws InvalidCastException if any other CommandBuildInfo subtype
            // is passed in.
            _buildInfo = (HealMultiCommandBuildInfo)commandBuildInfo;
        }

        protected override LogicCommandResultInfo _Execute() {
            var childCommandQueue = new Queue<ILogicCommand>();

            var helper = new BattleTargetInfoHelper(_battleInfo, _battleTargetInfo);
            // Terrain is already excluded from this list; the log removals below only bring the
            // log targets into line with it.
            var healTargetLifeModels = helper.GetMultiLifeModelWithoutTerrain();
            
            // 地形は回復対象に出来ない
            if (_parentBattleLogData != null) {
                // Filtering both this command's list and the parent log means no terrain entry is
                // left waiting for a heal result that is never written.
                _battleLogTargetList.RemoveAll(target => target is TerrainTarget);
                _parentBattleLogData.RemoveAllBattleLogTarget(target => target is TerrainTarget);
            }

            var userHealResultList = new List<TargetValue>();
            var cardHealResultList = new List<TargetValue>();

            for (int i = 0, count = healTargetLifeModels.Count; i < count; i++) {
                var healTargetLifeModel = healTargetLifeModels[i];
                
                // 回復コマンド
                uint healValue = _buildInfo.GetHealValue(healTargetLifeModel);
                // The healer is the life model behind the command source. Everything recorded
                // below uses the amount the API returns in healResult.healValue, not the requested
                // healValue.
                var healResult = _logicCommandAPI.Heal(_commandSource.GetLifeModel(_battleInfo), healTargetLifeModel, healValue, _buildInfo.TriggerHeal);

                var commandQueue = healResult.resultQueue.ToList();
                // Follow-ups are appended in target order, so all of target i's commands sit in
                // the queue ahead of target i+1's.
                commandQueue.ForEach(command => childCommandQueue.Enqueue(command));

                // ログの結果取得
                if (_parentBattleLogData != null) {
                    // Death is read after the heal, so a target that is still dead afterwards is
                    // logged as Dead.
                    var resultType = healTargetLifeModel.IsDead() ? BattleLog.ResultType.Dead : BattleLog.ResultType.None;

                    // Users match guardian log targets by controller user id. Every other life
                    // model is cast to Card.UserCard and matched by sequential card id, so a type
                    // that is neither would throw at the cast.
                    if (healTargetLifeModel is BattleUser) {
                        _battleLogTargetList.Where(battleLogTarget => {
                                return battleLogTarget is GuardianTarget && (((GuardianTarget)battleLogTarget).UserId == healTargetLifeModel.ControllerUserId);
                            })
                            .ToList()
                            .ForEach(target => target.UpdateResult(BattleLog.ValueType.Heal, (int)healResult.healValue, resultType));
                    }
                    else {
                        _battleLogTargetList.Where(battleLogTarget => {
                                return battleLogTarget is UnitTarget && (((UnitTarget)battleLogTarget).SequentialCardId == ((Card.UserCard)healTargetLifeModel).SequentialCardId);
                            })
                            .ToList()
                            .ForEach(target => target.UpdateResult(BattleLog.ValueType.Heal, (int)healResult.healValue, resultType));
                    }
                }

                // BattleResultDispatcher用に回復の結果を一時保存
                if (healTargetLifeModel is BattleUser) {
                    var battleUser = (BattleUser)healTargetLifeModel;
                    // User entries are keyed only by user id and amount.
                    userHealResultList.Add(new TargetValue(battleUser.UserId, (int)healResult.healValue));
                }
                else {
                    var cardUserCard = (Card.UserCard)healTargetLifeModel;
                    var userId = cardUserCard.ControllerUserId;
                    var fieldIndex = cardUserCard.FieldIndex;
                    // Card entries are keyed by controller user id plus field index, with the
                    // fields in between fixed at 0, 0, false, false.
                    cardHealResultList.Add(new TargetValue(userId, (int)healResult.healValue, 0, 0, false, false, fieldIndex));
                }
            }

            // The skill type is fixed to Undef and groupId keeps its default of 0; only
            // TriggerHeal is taken from the build info.
            var healMultiCommandResultData = new HealMultiCommandResultData(_commandName, _commandSource, _battleInfo, _battleTargetInfo, new TargetValueSet(_battleTargetInfo, Skill.SkillType.Undef, userHealResultList, cardHealResultList), triggerHeal : _buildInfo.TriggerHeal);

            return new LogicCommandResultInfo(healMultiCommandResultData, childCommandQueue, false);
        }
    }

    public class HealMultiCommandResultData : LogicResultData {
        public HealMultiCommandResultData (
            string name,
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            TargetValueSet targetHealResultSet,
            uint groupId = 0,
            bool triggerHeal = true
        ) : base(name, commandSource, battleInfo, battleTargetInfo, groupId) {
            TargetHealResultSet = targetHealResultSet;
            TriggerHeal = triggerHeal;
        }

        /// <summary>
        /// Both properties have public setters, so code holding the result can replace the heal set
        /// or the flag after construction.
        /// </summary>
        public TargetValueSet TargetHealResultSet { get; set; }

        public bool TriggerHeal  { get; set; }
    }
}
