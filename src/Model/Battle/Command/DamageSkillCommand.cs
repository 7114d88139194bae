/*
 * Rolls one damage value between argList[0] and argList[1], inclusive, using the battle's
 * InternalRandom. It then queues a single DamageMulti command that applies that same value to
 * every target.
 */
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.DAMAGE"/>のスキル実行用
    /// </summary>
    public class DamageSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// ダメージ値の最小値のSubSkill.argListのインデックス
        /// </summary>
        private const int _MIN_DAMAGE_VALUE_INDEX = 0;

        /// <summary>
        /// ダメージ値の最大値のSubSkill.argListのインデックス
        /// </summary>
        private const int _MAX_DAMAGE_VALUE_INDEX = 1;

        /// <summary>
        /// <see cref="DamageSkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo">
        /// <see cref="ILogicCommand.Execute"/>に渡された値。
        /// </param>
        public
        DamageSkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, true )
        {
        }

        /// <summary>
        /// 子クラスで実装される具体的なロジックを実行します。
        /// </summary>
        protected override
        LogicCommandResultInfo
        _Execute()
        {
            // [minDamage]から[maxDamage]の間でのランダム値でダメージ算出
            uint damageValue = ( uint )_battleInfo.InternalRandom.Next(
                _subSkill.argList[ _MIN_DAMAGE_VALUE_INDEX ],
                _subSkill.argList[ _MAX_DAMAGE_VALUE_INDEX ] + 1);
            
            // Example: argList {2, 5} makes the roll above Next(2, 6), and the +1 lets 5 itself be
            // drawn. The value is rolled once, so every target takes the same amount.
            var commandQueue = new Queue<ILogicCommand>();
            // The rolled value is passed as both the minimum and the maximum, so the damage
            // command has no further range to vary within.
            var buildInfo = new DamageMultiCommandBuildInfo(
                _commandSource,
                _battleInfo,
                _subSkillTargetInfo,
                _battleLogData,
                damageValue,
                damageValue );
            commandQueue.Enqueue( LogicCommandFactory.Build( buildInfo ) );

            var logicResultDataBase = new SubSkillLogicResultData(
                _commandSource,
                _battleInfo,
                _subSkill,
                new TargetValueSet( _subSkillTargetInfo, _subSkill.skillType ),
                null,
                0,
                _battleLogData );

            return new LogicCommandResultInfo( logicResultDataBase, commandQueue );
        }
    }
}
