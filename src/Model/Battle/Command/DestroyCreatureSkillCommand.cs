/*
 * Destroys every creature named by the target and records the destroyed targets as Dead in the
 * battle log. _AddBattleLogTarget adds a UnitTarget per targeted creature to both the log data and
 * _battleLogTargetList. _Execute then removes terrain entries from that list and marks the rest
 * Dead. The result carries no child commands.
 */
namespace Mana.Model.Battle.Command
{
    using Mana.Model.Battle;
    using Mana.Model.Battle.BattleLog;
    using Mana.Model.Battle.BattleLog.Target;
    using Mana.Model.Battle.Skill;
    using Mana.Model.Battle.Skill.AdditionalSkillParameter;

    /// <summary>指定したクリーチャーを死亡させるスキルコマンドクラス</summary>
    public class DestroyCreatureSkillCommand : SubSkillLogicCommandBase
    {
        // 追加パラメター無し

        public DestroyCreatureSkillCommand(CommandBuildInfo commandBuildInfo)
            : base(commandBuildInfo, true)
        {
        }

        /// <summary>コマンド実行</summary>
        protected override LogicCommandResultInfo _Execute()
        {
            // Destruction happens first. The steps after it only change log entries.
            _logicCommandAPI.DestroyCreature(_subSkillTargetInfo);

            // 対象がランダムの場合は次のcommandでランダムが2回目以降にも動いて、係数の値情報が変わってしまう事への対策として
            // 地形を排除
            _battleLogTargetList.RemoveAll(
                target => target is TerrainTarget);

            // 死亡
            _battleLogTargetList.ForEach(
                target => target.UpdateResult(ValueType.None, 0, ResultType.Dead));

            return new LogicCommandResultInfo(
                new SubSkillLogicResultData(_commandSource, _battleInfo, _subSkill, new TargetValueSet(
                    _subSkillTargetInfo, SkillType.DestroyCreatureSkill, 0, 0, 0, false, false), null, 0, _battleLogData),
                false);
        }

        /// <summary>バトルログターゲットを追加</summary>
        protected override void _AddBattleLogTarget()
        {
            // Without log data, no entries are added, and _Execute then has nothing of its own to
            // mark.
            if (_battleLogData == null)
            {
                return;
            }

            var battleTargetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
            battleTargetInfoIterator.ForEachCreatureUserCard(_subSkillTargetInfo, userCard =>
            {
                var ownerType = _battleInfo.IsSelfUser(userCard.ControllerUserId)
                    ? OwnerType.Self
                    : OwnerType.Opponent;

                var battleLogTarget = new UnitTarget(ownerType, userCard);
                _battleLogData.AddBattleLogTarget(battleLogTarget);
                _battleLogTargetList.Add(battleLogTarget);
            });
        }
    }
}
