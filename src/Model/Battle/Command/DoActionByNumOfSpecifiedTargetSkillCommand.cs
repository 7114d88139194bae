/*
 * Counts the life-bearing models in a target built from a configured target type. When at least
 * one exists, it runs a configured action on the skill's own target with that count as the value.
 * The counted target and the acted-on target differ: the count comes from the target rebuilt in
 * _Execute, while DoAction and the log use _subSkillTargetInfo.
 */
namespace Mana.Model.Battle.Command
{
    using Mana.Model.Battle.Skill;

    /// <summary>
    /// 指定対象に含まれるライフ持ちの数分効果を与えるスキルコマンドクラス
    /// （現在場にいる対象の数に応じてアクションが決まる。）
    /// </summary>
    public class DoActionByNumOfSpecifiedTargetSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>指定されたスキルの内容</summary>
        private const int _SKILL_TARGET_TYPE_ID_INDEX = 0;  // スキル効果範囲の指定ID

        /// <summary>
        /// These are argList positions. Index 0 is read only in _Execute, and the other three go to
        /// the helper.
        /// </summary>
        private const int _DO_ACTION_TYPE_INDEX       = 1;  // アクションの種類
        private const int _OPERATE_TYPE_INDEX         = 2;  // 演算子の種類
        private const int _OPERATE_VALUE_INDEX        = 3;  // 演算して得られた値

        /// <summary>ロジックコマンドユーティリティー</summary>
        private Util.LogicCommandUtilDoAction _logicCommandUtilDoAction;

        // 追加パラメター無し
        public DoActionByNumOfSpecifiedTargetSkillCommand(CommandBuildInfo commandBuildInfo)
            : base(commandBuildInfo, true)
        {
            // argList must hold at least four entries for these reads.
            _logicCommandUtilDoAction = new Util.LogicCommandUtilDoAction(_battleInfo, _commandSource, _subSkill, _battleLogData, _battleLogTargetList,
                                                                          _subSkill.argList[ _DO_ACTION_TYPE_INDEX ],
                                                                          _subSkill.argList[ _OPERATE_TYPE_INDEX ],
                                                                          _subSkill.argList[ _OPERATE_VALUE_INDEX ]);
        }

        /// <summary>コマンド実行</summary>
        protected override LogicCommandResultInfo _Execute()
        {
            int limitNum = 9999;
            int skillTargetTypeId = _subSkill.argList[ _SKILL_TARGET_TYPE_ID_INDEX ];
            SkillTarget skillTarget = SkillTargetFactory.Build( skillTargetTypeId );

            // The target is rebuilt from the command source, the battle and _battleTargetInfo,
            // with limitNum passed as the limit.
            BattleTargetInfo battleTargetInfo = skillTarget.UpdateBattleTargetInfo(_commandSource, _battleInfo, _battleTargetInfo, (uint)limitNum);

            BattleTargetInfoIterator battleTargetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
            // Example: three life models give DoAction(_subSkillTargetInfo, 3, 0). subValue is
            // always 0 in this command.
            int lifeModelCount = 0;
            battleTargetInfoIterator.ForEachLifeModel(
                battleTargetInfo,
                lifeModel => { lifeModelCount++; });

            // そもそも対象が存在しない場合は効果を発動させない。
            if( lifeModelCount == 0 )
            {
                // An empty rebuilt target means no action and no child commands.
                return new LogicCommandResultInfo( false);
            }

            // アクションの実行
            return _logicCommandUtilDoAction.DoAction(_subSkillTargetInfo, lifeModelCount, 0);
        }

        /// <summary>バトルログターゲットを追加</summary>
        protected override void _AddBattleLogTarget()
        {
            // Log targets come from the acted-on target, not from the counted one.
            _logicCommandUtilDoAction.AddBattleLogTarget(_subSkillTargetInfo);
        }
    }
}
