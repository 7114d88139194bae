/*
 * Deals damage to each non-terrain life model picked by the command's target info, one target at a
 * time, and packs the per-target outcomes into a result record. Each hit goes through the shared
 * damage API with the command source's life model as the attacker. Follow-up commands produced by
 * the hits are gathered into one child queue, which is returned with the result. When a parent
 * battle log exists, terrain entries are dropped from it. Each remaining log entry for a target
 * that was hit is stamped with the damage and whether the target died.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command {
    public class DamageMultiCommand : LogicCommandBase {
        private DamageMultiCommandBuildInfo _buildInfo;

        public DamageMultiCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            // This needs a DamageMultiCommandBuildInfo; any other build info type makes the cast
            // throw InvalidCastException.
            this._buildInfo = (DamageMultiCommandBuildInfo) commandBuildInfo;
        }

        protected override LogicCommandResultInfo _Execute() {
            var childCommandQueue = new Queue<ILogicCommand>();

            var battleTargetInfoHelper = new BattleTargetInfoHelper(
                this._battleInfo,
                this._battleTargetInfo
            );
            // Terrain is filtered out here, so this command never damages terrain even when the
            // target info names it.
            var damageTargetLifeModelList = battleTargetInfoHelper.GetMultiLifeModelWithoutTerrain();

            if (this._parentBattleLogData != null)
            {
                // Terrain entries are removed from both this command's log target list and the
                // parent log, so the log does not show terrain as hit after it was skipped above.
                this._battleLogTargetList.RemoveAll(target => target is BattleLog.Target.TerrainTarget);
                this._parentBattleLogData.RemoveAllBattleLogTarget(target => target is BattleLog.Target.TerrainTarget);
            }

            var userTargetValueList = new List<TargetValue>();
            var unitCardTargetValueList = new List<TargetValue>();
            for (var j = 0; j < damageTargetLifeModelList.Count; j++)
            {
                var damageTargetLifeModel = damageTargetLifeModelList[j];

                // The amount is asked of the build info for each target, so targets in one command
                // can take different damage.
                var damageResult = this._logicCommandAPI.Damage(
                    this._commandSource.GetLifeModel(this._battleInfo),
                    damageTargetLifeModel,
                    this._buildInfo.GetDamageValue(damageTargetLifeModel)
                );

                // Follow-up commands are appended in target order, so everything from the first
                // target comes before everything from the second.
                damageResult.resultQueue.ToList().ForEach(command => {
                    childCommandQueue.Enqueue(command);
                });

                if (this._parentBattleLogData != null)
                {
                    // Checked after the damage is applied, so a target this hit killed is logged
                    // as Dead.
                    var resultType = damageTargetLifeModel.IsDead() ? BattleLog.ResultType.Dead : BattleLog.ResultType.None;
                    // ダメージを与えたターゲットをログのResultに追加する
                    if (damageTargetLifeModel is BattleUser)
                    {
                        // Users are matched to guardian log entries by controller user ID, and
                        // units below by sequential card ID. A target with no matching entry gets
                        // no log update.
                        this._battleLogTargetList
                            .Where(battleLogTarget => battleLogTarget is BattleLog.Target.GuardianTarget && ((BattleLog.Target.GuardianTarget)battleLogTarget).UserId == damageTargetLifeModel.ControllerUserId)
                            .ToList()
                            .ForEach(target => target.UpdateResult(BattleLog.ValueType.Damage, (int)damageResult.damageValue, resultType));
                    }
                    else
                    {
                        this._battleLogTargetList
                            .Where(battleLogTarget => battleLogTarget is BattleLog.Target.UnitTarget && ((BattleLog.Target.UnitTarget)battleLogTarget).SequentialCardId == ((UserCard)damageTargetLifeModel).SequentialCardId)
                            .ToList()
                            .ForEach(target => target.UpdateResult(BattleLog.ValueType.Damage, (int)damageResult.damageValue, resultType));
                    }
                }

                // Users and unit cards go to separate lists. The value recorded is the damage the
                // API reported, cast to int, not the requested amount. Users get field index 0.
                if (damageTargetLifeModel is BattleUser)
                {
                    var userModel = (BattleUser)damageTargetLifeModel;
                    userTargetValueList.Add(new TargetValue(
                        userModel.UserId,
                        (int) damageResult.damageValue,
                        0,
                        0,
                        damageResult.isReduceDamage,
                        damageResult.isBarrierDamage,
                        0
                    ));
                }
                else
                {
                    // Any target that is not a BattleUser is cast to UserCard, and that cast
                    // throws for any other life model type.
                    var unitCardModel = (UserCard)damageTargetLifeModel;
                    var unitCardSideUserId = unitCardModel.ControllerUserId;
                    var unitCardFieldIndex = unitCardModel.FieldIndex;
                    unitCardTargetValueList.Add(new TargetValue(
                        unitCardSideUserId,
                        (int) damageResult.damageValue,
                        0,
                        0,
                        damageResult.isReduceDamage,
                        damageResult.isBarrierDamage,
                        unitCardFieldIndex
                    ));
                }
            }

            // The skill type is left Undef and the group ID is fixed at 0 rather than taken from
            // the command.
            var resultData = new DamageMultiCommandResultData(
                this._commandName,
                this._commandSource,
                this._battleInfo,
                this._battleTargetInfo,
                new TargetValueSet(
                    this._battleTargetInfo,
                    SkillType.Undef,
                    userTargetValueList,
                    unitCardTargetValueList
                ),
                0
            );

            return new LogicCommandResultInfo(
                resultData,
                childCommandQueue
            );
        }
    }

    public class DamageMultiCommandResultData : LogicResultData {
        public DamageMultiCommandResultData(string name, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, TargetValueSet targetDamageResultSet, uint groupId = 0)
            : base(name, commandSource, battleInfo, battleTargetInfo, groupId)
        {
            this.TargetDamageResultSet = targetDamageResultSet;
        }

        public TargetValueSet TargetDamageResultSet {
            get;
            set;
        }
    }
}
