/*
 * Destroys the targeted creatures, then counts the life-bearing, non-terrain models in the same
 * target. If the count is above zero, it runs a configured action with that count against a
 * separately built affect target. The constructor hands the action kind, operator and operand to
 * LogicCommandUtilDoAction, and the affect-target ID is read in _Execute. _AddBattleLogTarget and
 * _Execute share _battleLogTargetList: one adds a UnitTarget per creature, and the other drops
 * terrain entries and marks the rest Dead.
 */
namespace Mana.Model.Battle.Command
{
    using Mana.Model.Battle;
    using Mana.Model.Battle.BattleLog;
    using Mana.Model.Battle.BattleLog.Target;
    using Mana.Model.Battle.Command.Util;
    using Mana.Model.Battle.Skill;
    using Mana.Model.Battle.Skill.AdditionalSkillParameter;
    using Mana.Model.Card;

    /// <summary>
    /// 破壊したクリーチャーの数分アクションスキルコマンドクラス
    /// </summary>
    public class DestroyCreaturesAndDoActionByDestroyedNumSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>指定されたスキルの内容</summary>
        private enum _ArgListIndexMap
        {
            /// <summary>
            /// These are argList indexes. This layout has no card-parameter slot, so the operator
            /// and operand sit one position lower than in DestroyCreatureAndDoActionSkillCommand.
            /// </summary>
            AffectTargetType = 0, // 効果範囲指定ID
            DoActionType     = 1, // アクションの種類
            OperateType      = 2, // 演算子の種類
            OperateValue     = 3, // 演算して得られた値
        }

        /// <summary>ロジックコマンドユーティリティー</summary>
        private LogicCommandUtilDoAction _logicCommandUtilDoAction;

        /// <summary> アクションの対象 </summary>
        private BattleTargetInfo _affectBattleTargetInfo;

        public DestroyCreaturesAndDoActionByDestroyedNumSkillCommand(CommandBuildInfo commandBuildInfo)
            : base(commandBuildInfo, true)
        {
            // argList must hold at least four entries for these reads.
            _logicCommandUtilDoAction = new LogicCommandUtilDoAction(_battleInfo, _commandSource, _subSkill, _battleLogData, _battleLogTargetList,
                _subSkill.argList[(int)_ArgListIndexMap.DoActionType],
                _subSkill.argList[(int)_ArgListIndexMap.OperateType],
                _subSkill.argList[(int)_ArgListIndexMap.OperateValue]);
        }

        /// <summary>コマンド実行</summary>
        protected override LogicCommandResultInfo _Execute()
        {
            // 対象を殺す
            _logicCommandAPI.DestroyCreature(_subSkillTargetInfo);

            // 対象がランダムの場合は次のcommandでランダムが2回目以降にも動いて、係数の値情報が変わってしまう事への対策として
            // 地形を排除
            _battleLogTargetList.RemoveAll(
                target => target is TerrainTarget);

            // 死亡
            _battleLogTargetList.ForEach(
                target => target.UpdateResult(ValueType.None, 0, ResultType.Dead));

            // 殺した対象のうち地形を除くライフ持ちの数を取得
            BattleTargetInfoHelper targetInfoHelper = new BattleTargetInfoHelper(_battleInfo, _subSkillTargetInfo);
            // The count is taken after DestroyCreature has run, using the same target info that
            // was passed to it.
            int lifeModelCount = targetInfoHelper.GetMultiLifeModelWithoutTerrain().Count;

            // With a count of zero, no affect target is built and an empty result is returned.
            if (lifeModelCount > 0)
            {
                // アクションの対象取得
                SkillTarget affectBattleTarget = SkillTargetFactory.Build(_subSkill.argList[(int)_ArgListIndexMap.AffectTargetType]);

                if (_commandSource.userCard != null)
                {
                    _affectBattleTargetInfo = affectBattleTarget.GetBattleTargetInfo(
                        _battleInfo, _commandSource.userId, _commandSource.userCard.FieldIndex);
                }
                else
                {
                    // When the command source has no card, the literal 9999u is passed in place of
                    // the source card's field index.
                    _affectBattleTargetInfo = affectBattleTarget.GetBattleTargetInfo(
                        _battleInfo, _commandSource.userId, 9999u );
                }
                // The affect target is registered in the log, then DoAction receives the count as
                // both value and subValue. For example, a count of 3 gives DoAction(target, 3, 3).
                _logicCommandUtilDoAction.AddBattleLogTarget(_affectBattleTargetInfo);

                // アクションの実行
                LogicCommandResultInfo logicCommandResultInfo = _logicCommandUtilDoAction.DoAction(_affectBattleTargetInfo, lifeModelCount, lifeModelCount);

                // The result reports the destroyed and affected targets, and forwards the child
                // command queue from DoAction.
                return new LogicCommandResultInfo(
                    new SubSkillLogicResultData(_commandSource, _battleInfo, _subSkill, new TargetValueSet(
                        _subSkillTargetInfo, _subSkill.skillType, 0, 0, 0, false, false), new TargetValueSet(_affectBattleTargetInfo, SkillType.Undef, 0, 0, 0, false, false), 0, _battleLogData),
                    logicCommandResultInfo.ChildLogicCommandQueue, false);
            }

            // Nothing was counted, so no action runs and no child commands are returned.
            return new LogicCommandResultInfo(false);
        }

        /// <summary>バトルログターゲットを追加</summary>
        protected override void _AddBattleLogTarget()
        {
            // ログには異常対象全てを対象として追加
            if (_battleLogData == null)
            {
                // Without log data, nothing is added to the log or to _battleLogTargetList.
                return;
            }

            BattleTargetInfoIterator battleTargetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
            battleTargetInfoIterator.ForEachCreatureUserCard(_subSkillTargetInfo, userCard =>
            {
                OwnerType ownerType = _battleInfo.IsSelfUser(userCard.ControllerUserId)
                    ? OwnerType.Self : OwnerType.Opponent;

                BattleLogTargetBase battleLogTarget = new UnitTarget(ownerType, userCard);
                _battleLogData.AddBattleLogTarget(battleLogTarget);
                _battleLogTargetList.Add(battleLogTarget);
            });
        }
    }
}
