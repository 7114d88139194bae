/*
 * Damages each non-terrain target the way a multi-target damage does, then heals one separate
 * target by the sum of the damage actually dealt. The heal target is resolved from its own target
 * info before any damage is dealt. Each hit's follow-up commands are queued first, and the heal's
 * follow-ups come after them. When a parent battle log exists, terrain entries are removed and
 * each hit target's log entry gets its damage and dead state. A new log entry for the heal target
 * is then added with the heal amount. The result carries the per-target damage set, the heal
 * target info and the summed damage.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
    public class DrainMultiCommand : LogicCommandBase
    {
        private DrainMultiCommandBuildInfo _buildInfo;

        public DrainMultiCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            this._buildInfo = (DrainMultiCommandBuildInfo) commandBuildInfo;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var childCommandQueue = new Queue<ILogicCommand>();

            var battleTargetInfoHelper = new BattleTargetInfoHelper(
                this._battleInfo,
                this._battleTargetInfo
            );

            var damageTargetLifeModelList = battleTargetInfoHelper.GetMultiLifeModelWithoutTerrain();

            // ターゲットにテレインが含まれる場合はLogから削除する
            if (this._parentBattleLogData != null)
            {
                this._battleLogTargetList.RemoveAll(target => target is BattleLog.Target.TerrainTarget);
                this._parentBattleLogData.RemoveAllBattleLogTarget(target => target is BattleLog.Target.TerrainTarget);
            }

            var userTargetValueList = new List<TargetValue>();
            var unitCardTargetValueList = new List<TargetValue>();

            var healTargetBattleTargetInfoHelper = new BattleTargetInfoHelper(this._battleInfo, this._buildInfo.HealTargetInfo);
            // Resolved once, before any damage is dealt.
            var healTarget = healTargetBattleTargetInfoHelper.GetSingleLifeModel();

            // Sums what the damage API reports per target, not the requested amounts. For example,
            // 4 and 4 requested with one hit reported as 3 gives 7.
            var totalDamageValue = (uint)0;
            for (var i = 0; i < damageTargetLifeModelList.Count; i++)
            {
                var damageTargetLifeModel = damageTargetLifeModelList[i];

                // The build info is asked for each target, so damage may differ between targets.
                var damageValue = this._buildInfo.GetDamageValue(damageTargetLifeModel);
                var damageResult = this._logicCommandAPI.Damage(
                    this._commandSource.GetLifeModel(this._battleInfo),
                    damageTargetLifeModel,
                    damageValue
                );

                totalDamageValue += damageResult.damageValue;

                damageResult.resultQueue.ToList().ForEach(command => { childCommandQueue.Enqueue(command); });

                if (this._parentBattleLogData != null)
                {
                    // Read after the hit, so a target this damage killed is logged as Dead.
                    var damageResultType = damageTargetLifeModel.IsDead() ? BattleLog.ResultType.Dead : BattleLog.ResultType.None;
                    // ダメージを与えたターゲットをログのResultに追加する
                    if (damageTargetLifeModel is BattleUser)
                    {
                        // Only existing log entries are updated. A target without a matching
                        // guardian or unit entry gets no damage log.
                        this._battleLogTargetList
                            .Where(battleLogTarget => battleLogTarget is BattleLog.Target.GuardianTarget && ((BattleLog.Target.GuardianTarget)battleLogTarget).UserId == damageTargetLifeModel.ControllerUserId)
                            .ToList()
                            .ForEach(target => target.UpdateResult(BattleLog.ValueType.Damage, (int)damageResult.damageValue, damageResultType));
                    }
                    else
                    {
                        this._battleLogTargetList
                            .Where(battleLogTarget => battleLogTarget is BattleLog.Target.UnitTarget && ((BattleLog.Target.UnitTarget)battleLogTarget).SequentialCardId == ((UserCard) damageTargetLifeModel).SequentialCardId)
                            .ToList()
                            .ForEach(target => target.UpdateResult(BattleLog.ValueType.Damage, (int)damageResult.damageValue, damageResultType));
                    }
                }

                // Damage results are split into user and unit lists, and users get field index 0.
                if (damageTargetLifeModel is BattleUser)
                {
                    var userModel = (BattleUser) damageTargetLifeModel;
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
                    var unitCardModel = (UserCard) damageTargetLifeModel;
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

            // ドレインで与えたダメージの数値分のヒールを行う
            var healResult = this._logicCommandAPI.Heal(
                this._commandSource.GetLifeModel(this._battleInfo),
                healTarget,
                totalDamageValue,
                true
            );
            // The heal's follow-up commands go after all the damage follow-ups. Heal is called
            // even when the total is 0.
            healResult.resultQueue.ToList().ForEach(command => {
                childCommandQueue.Enqueue(command);
            });

            if (this._parentBattleLogData != null)
            {
                // Dead state is read after the heal has been applied.
                var healTargetResultType = healTarget.IsDead() ? BattleLog.ResultType.Dead : BattleLog.ResultType.None;
                // The owner is Self or Opponent depending on whether the battle counts the heal
                // target as the self side's life model.
                var healTargetOwnerType = this._battleInfo.IsSelfLifeModel(healTarget) ? BattleLog.OwnerType.Self : BattleLog.OwnerType.Opponent;

                BattleLog.Target.BattleLogTargetBase _healTarget;
                // A heal target that is not a BattleUser is cast to UserCard.
                if (healTarget is BattleUser)
                {
                    _healTarget = new BattleLog.Target.GuardianTarget(
                        healTargetOwnerType,
                        (BattleUser)healTarget
                    );
                }
                else
                {
                    _healTarget = new BattleLog.Target.UnitTarget(
                        healTargetOwnerType,
                        (UserCard)healTarget
                    );
                }

                // The logged amount is what the heal API reports, which need not equal the summed
                // damage stored in the result.
                _healTarget.UpdateResult(BattleLog.ValueType.Heal, (int)healResult.healValue, healTargetResultType);

                // Damage entries update existing log targets, but the heal target is added as a
                // new entry.
                this._parentBattleLogData.AddBattleLogTarget(_healTarget);
            }

            // HealValue in the result is the summed damage, not the amount the heal API reported.
            var resultData = new DrainMultiCommandResultData(
                this._commandName,
                this._commandSource,
                this._battleInfo,
                this._battleTargetInfo,
                this._buildInfo.HealTargetInfo,
                new TargetValueSet(
                    this._battleTargetInfo,
                    SkillType.Undef,
                    userTargetValueList,
                    unitCardTargetValueList
                ),
                totalDamageValue
            );

            return new LogicCommandResultInfo(
                resultData,
                childCommandQueue
            );
        }
    }

    public class DrainMultiCommandResultData : LogicResultData
    {
        /// <summary>
        /// The group ID passed to the base is always 0 for this result.
        /// </summary>
        public DrainMultiCommandResultData(string name, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleTargetInfo healTargetInfo, TargetValueSet targetDrainResultSet, uint healValue)
            : base(name, commandSource, battleInfo, battleTargetInfo, 0)
        {
            this.TargetDamageResultSet = targetDrainResultSet;
            this.HealTargetInfo = healTargetInfo;
            this.HealValue = healValue;
        }

        public TargetValueSet TargetDamageResultSet
        {
            get;
            set;
        }

        public BattleTargetInfo HealTargetInfo
        {
            get;
            private set;
        }

        public uint HealValue
        {
            get;
            set;
        }
    }
}
