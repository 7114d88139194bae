/*
 * Runs one configured action on the skill's target with a fixed value taken from the argument
 * list. The constructor passes the action kind, operator and operand to LogicCommandUtilDoAction.
 * _Execute supplies argList index 1 as the value with subValue 0, and the helper handles both the
 * action and its log targets.
 */
namespace Mana.Model.Battle.Command
{
    using Mana.Model.Battle.Command.Util;

    /// <summary>
    /// アクションスキルコマンドクラス
    /// </summary>
    public class DoActionSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>指定されたスキルの内容</summary>
        private enum _argListIndexMap
        {
            /// <summary>
            /// These are argList positions. Index 1 is read in _Execute, and the rest go to the
            /// helper in the constructor.
            /// </summary>
            DoActionType  = 0,  // アクションの種類
            DoActionValue = 1,  // アクションの値
            OperateType   = 2,  // 演算子の種類
            OperateValue  = 3,  // 演算して得られた値
        }

        /// <summary>ロジックコマンドユーティリティー</summary>
        private LogicCommandUtilDoAction _logicCommandUtilDoAction;

        public DoActionSkillCommand(CommandBuildInfo commandBuildInfo)
            : base( commandBuildInfo, true)
        {
            _logicCommandUtilDoAction = new LogicCommandUtilDoAction(_battleInfo, _commandSource, _subSkill, _battleLogData, _battleLogTargetList,
                _subSkill.argList[ (int)_argListIndexMap.DoActionType ],
                _subSkill.argList[ (int)_argListIndexMap.OperateType  ],
                _subSkill.argList[ (int)_argListIndexMap.OperateValue ]);
        }

        /// <summary>コマンド実行</summary>
        protected override LogicCommandResultInfo _Execute()
        {
            // Example: an argList with 4 at index 1 runs the configured action with value 4 and
            // subValue 0, and the helper's result is returned unchanged.
            return _logicCommandUtilDoAction.DoAction(_subSkillTargetInfo, _subSkill.argList[ (int)_argListIndexMap.DoActionValue ], 0);
        }

        /// <summary>バトルログターゲットを追加</summary>
        protected override void _AddBattleLogTarget()
        {
            _logicCommandUtilDoAction.AddBattleLogTarget(_subSkillTargetInfo);
        }
    }
}
