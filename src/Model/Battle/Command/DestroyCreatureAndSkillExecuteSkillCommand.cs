/*
 * Destroys the targeted creatures and marks the logged targets dead. If a creature card is then
 * found at any targeted field index, it queues one SkillLogicCommand per nonzero argList entry.
 * Every argList entry is treated as a skill ID, and zeros are skipped. The queued commands are
 * returned as children of the result, which is built the same way whether or not any skill was
 * queued.
 */
namespace Mana.Model.Battle.Command
{
    using System.Collections.Generic;
    using System.Linq;

    using Mana.Model.Battle;
    using Mana.Model.Battle.BattleLog;
    using Mana.Model.Battle.BattleLog.Target;

    /// <summary>
    /// 指定クリーチャーを破壊してスキル実行コマンドクラス
    /// </summary>
    public class DestroyCreatureAndSkillExecuteSkillCommand : SubSkillLogicCommandBase
    {
        // 追加パラメーターはなし

        public DestroyCreatureAndSkillExecuteSkillCommand(CommandBuildInfo commandBuildInfo)
            : base(commandBuildInfo, true)
        {
        }

        /// <summary>コマンド実行</summary>
        protected override LogicCommandResultInfo _Execute()
        {
            // The queue stays empty when no creature card is found, and the result then carries no
            // child commands.
            Queue<ILogicCommand> childQueue = new Queue<ILogicCommand>();

            // 対象を殺す
            _logicCommandAPI.DestroyCreature(_subSkillTargetInfo);

            // 対象がランダムの場合は次のcommandでランダムが2回目以降にも動いて、係数の値情報が変わってしまう事への対策として
            // 地形を排除
            _battleLogTargetList.RemoveAll(
                target => target is TerrainTarget);

            // 死亡
            _battleLogTargetList.ForEach(
                target => target.UpdateResult(ValueType.None, 0, ResultType.Dead));

            // 殺した対象にクリーチャーがいたかを確認
            BattleTargetInfoIterator battleTargetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
            bool hasDestroyCreature = false;

            // The lookup runs after the destroy call. The flag stops further lookups after the
            // first field index that yields a creature card.
            battleTargetInfoIterator.ForEachFieldIndex(_subSkillTargetInfo, (userId, fieldIndex) =>
            {
                if (!hasDestroyCreature)
                {
                    // カードがいない＝破壊されていない
                    BattleUser battleUser = _battleInfo.GetUserByUserId(userId);
                    var destroyTargetUserCard = battleUser.GetCreatureUserCardByFieldIndex(fieldIndex); // クリーチャー

                    if (destroyTargetUserCard != null)
                    {
                        hasDestroyCreature = true;
                    }
                }
            });

            // クリーチャーを破壊したときだけ処理
            if (hasDestroyCreature)
            {
                // 0以外のスキルIDを順に実行
                _subSkill.argList.Where(
                        skillId => skillId != 0)
                    .ToList()
                    .ForEach(recursiveSkillId =>
                    {
                        // スキル実行コマンド追加
                        var logicCommand = new SkillLogicCommand(
                            new SkillCommandBuildInfo(
                                _commandSource, _battleInfo, _battleTargetInfo, (uint)recursiveSkillId));

                        // Queue order follows argList order: argList {12, 0, 7} queues skill 12
                        // and then skill 7. Each command is built with _battleTargetInfo rather
                        // than the destroy target.
                        childQueue.Enqueue(logicCommand);
                    }
                    );
            }

            // childQueue is passed whether or not it is empty, and no affect target set is
            // reported.
            return new LogicCommandResultInfo(
                new SubSkillLogicResultData(_commandSource, _battleInfo, _subSkill, new TargetValueSet(
                    _subSkillTargetInfo, _subSkill.skillType, 0, 0, 0, false, false), null, 0, _battleLogData),
                    childQueue, false);

        }

        /// <summary>バトルログターゲットを追加</summary>
        protected override void _AddBattleLogTarget()
        {
            // ログには異常対象全てを対象として追加
            if (_battleLogData == null)
            {
                // Without log data, no UnitTarget entries are added to either the log or the list.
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
