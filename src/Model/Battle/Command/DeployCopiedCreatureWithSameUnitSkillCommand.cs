/*
 * Queues a DeployMulti command that places the command source card's own CardInfo once in each
 * target cell. If the command source has no card, nothing is queued, and only the result data is
 * returned.
 */
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.DEPLOY_COPIED_CREATURE_WITH_SAME_UNIT"/>のスキル実行用
    /// </summary>
    public class DeployCopiedCreatureWithSameUnitSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// <see cref="DeployCopiedCreatureWithSameUnitSkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo">
        /// <see cref="ILogicCommand.Execute"/>に渡された値。
        /// </param>
        public
        DeployCopiedCreatureWithSameUnitSkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, true )
        {
        }

        /// <summary>
        /// 子クラスで実装される具体的なロジックを実行します。
        /// </summary>
        protected override
        LogicCommandResultInfo
        _Execute()
        {
            var commandQueue = new Queue<ILogicCommand>();
            // The card being copied is the one issuing the skill, not a card chosen from the
            // targets.
            UserCard sourceCard = _commandSource.userCard;
            if( sourceCard != null ) {
                var battleInfoHelper = new BattleTargetInfoHelper( _battleInfo, _subSkillTargetInfo );
                // Example: 2 target cells add the source CardInfo twice, so two units are deployed
                // by the single command below.
                uint targetCellNum = battleInfoHelper.GetTargetCellNum();
                var cardInfoList = new List<CardInfo>();
                for( uint i = 0; i < targetCellNum; ++i ) {
                    cardInfoList.Add( sourceCard.CardInfo );
                }
                
                var buildInfo = new DeployMultiCommandBuildInfo(
                    _commandSource,
                    _battleInfo,
                    _subSkillTargetInfo,
                    null,
                    _battleLogData,
                    cardInfoList );
                // One deploy command covers all target cells.
                commandQueue.Enqueue( LogicCommandFactory.Build( buildInfo ) );
            }

            // ---------------------------------- コマンド構築・結果情報生成 ---------------------------------- //

            LogicResultDataBase logicResultDataBase = new SubSkillLogicResultData(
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
