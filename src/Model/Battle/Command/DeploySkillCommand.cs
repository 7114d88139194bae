/*
 * Deploys creatures picked at random from the positive IDs in the sub-skill arguments. Each target
 * cell gets its own independent draw, and all the picks go through one DeployMulti command.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.DEPLOY"/>のスキル実行用
    /// </summary>
    public class DeploySkillCommand : SubSkillLogicCommandBase
    {

        /// <summary>
        /// <see cref="DeploySkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo">
        /// <see cref="ILogicCommand.Execute"/>に渡された値。
        /// </param>
        public
        DeploySkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, true )
        {
        }

        /// <summary>
        /// 子クラスで実装される具体的なロジックを実行します。
        /// </summary>
        protected override
        LogicCommandResultInfo
        _Execute()
        {
            var commandQueue                   = new Queue<ILogicCommand>();

            // The number of target cells decides how many cards are drawn.
            var  battleInfoHelper = new BattleTargetInfoHelper( _battleInfo, _subSkillTargetInfo );
            uint targetCellNum    = battleInfoHelper.GetTargetCellNum();
            var cardInfoList = new List<CardInfo>();

            // MasterID0はパラメータ変更抽選スキルの前提行動を現す制約であり、生成するクリーチャーの配列には入れない
            List <uint> targetCardIds = _subSkill.argList
                .Where( id => id > 0)
                .Select( id => (uint)id)
                .ToList();
            
            // Example: argList {0, 11, 12} with 3 cells gives targetCardIds {11, 12} and three
            // independent draws, so an ID may repeat. At least one positive ID is needed whenever
            // there are target cells.
            for( uint i = 0; i < targetCellNum; ++i ) {
                int index = _battleInfo.InternalRandom.Next( 0, targetCardIds.Count );
                uint id   = targetCardIds[index];
                // The CardInfo created from each ID is added without checking it here.
                cardInfoList.Add( CardInfo.Create( id ) );
            }

            var buildInfo = new DeployMultiCommandBuildInfo(
                _commandSource,
                _battleInfo,
                _subSkillTargetInfo,
                null,
                _battleLogData,
                cardInfoList );
            // A single deploy command is queued even when targetCellNum is 0.
            commandQueue.Enqueue( LogicCommandFactory.Build( buildInfo ) );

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
