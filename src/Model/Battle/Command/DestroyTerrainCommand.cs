/*
 * Removes one terrain card from a single field slot of one user and gathers the destroy triggers
 * for it. The slot comes from the target info's single field area and single index. An
 * indestructible terrain stops the command early with a plain false result; the field is left
 * untouched and no triggers are queued. Otherwise the terrain is removed and recorded in the
 * mission log when the caller is the self user. Both sides' destroy triggers are then queued,
 * attacking side first.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Command {
    public class DestroyTerrainCommand : LogicCommandBase {
        /// <summary>
        /// Passed straight through to the result; this command does not act on it otherwise.
        /// </summary>
        bool _replace;

        public DestroyTerrainCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo) {
            var buildInfo = (DestroyTerrainCommandBuildInfo)commandBuildInfo;
            this._replace = buildInfo.Replace;
        }

        protected override LogicCommandResultInfo _Execute() {
            var childCommandQueue = new Queue<ILogicCommand>();

            var affectedUserId = this._battleTargetInfo.GetSingleTargetFieldArea().TargetSideUserId;
            var fieldIndex = this._battleTargetInfo.GetSingleTargetFieldArea().GetSingleFieldIndex();
            var user = this._battleInfo.GetUserByUserId(affectedUserId);
            // The terrain object is kept after removal so the mission log and the triggers can
            // still read it.
            var destroyTarget = user.GetTerrainUserCardByFieldIndex(fieldIndex);

            if (destroyTarget.HasIndestructible())
            {
                return new LogicCommandResultInfo(
                    false
                );
            }

            user.RemoveTerrainAt(fieldIndex);
            var resultData = new DestroyTerrainCommandResultData(
                this._commandName,
                this._commandSource,
                this._battleInfo,
                this._battleTargetInfo,
                this._groupId,
                this._replace
            );

            // プレイヤーのフィールド上のテレインを破棄した場合はBattleMissionLogModelに破棄したテレインを記録する
            if (this._battleInfo.IsSelfUser(this._callerUserId))
            {
                this._battleInfo.BattleMissionLogModel.DestroyTerrain(destroyTarget.CardInfo);
            }

            // The triggers receive the terrain after it has left the field, and the attacking
            // side's commands are queued before the defender's.
            this._battleInfo.GetAttackingSideUser().TriggerTerrainOnDestroy(
                this._battleInfo,
                destroyTarget
            ).ToList().ForEach(command => {
                childCommandQueue.Enqueue(command);
            });
            this._battleInfo.GetDefenderSideUser().TriggerTerrainOnDestroy(
                this._battleInfo,
                destroyTarget
            ).ToList().ForEach(command => {
                childCommandQueue.Enqueue(command);
            });

            return new LogicCommandResultInfo(
                resultData,
                childCommandQueue
            );
        }
    }

    public class DestroyTerrainCommandResultData : LogicResultData {
        public DestroyTerrainCommandResultData(string skillName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint groupId, bool replace) : base(skillName, commandSource, battleInfo, battleTargetInfo, groupId)
        {
            Replace = replace;
        }

        public bool Replace
        {
            get;
            private set;
        }
    }
}
