/*
 * When run from a terrain card, finds the owner's creature at the terrain's field index. It then
 * queues a DeployMulti command that places that creature's CardInfo in each target cell. If no
 * creature stands on that index, nothing is queued, but the result data is still returned.
 */
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.DEPLOY_COPIED_CREATURE_BY_TERRAIN"/>のスキル実行用
    /// </summary>
    public class DeployCopiedCreatureByTerrainSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// <see cref="DeployCopiedCreatureByTerrainSkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo">
        /// <see cref="ILogicCommand.Execute"/>に渡された値。
        /// </param>
        public
        DeployCopiedCreatureByTerrainSkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, true )
        {
        }

        /// <summary>
        /// 子クラスで実装される具体的なロジックを実行します。
        /// </summary>
        protected override
        LogicCommandResultInfo
        _Execute()
        {
            // 地形カード以外からは呼び出されないことが期待されている。
            MANA_ASSERT.IsTrue( _commandSource.userCard.IsTerrain(),
                Config.ErrorCode.UNEXPECTED_VALUE, "CardType が地形ではありません。" );

            var commandQueue = new Queue<ILogicCommand>();
            // The owner is the command source's user, so the creature being copied is always on
            // the terrain owner's side.
            BattleUser myInfo = _battleInfo.GetUserByUserId( _commandSource.userId );
            // 地形と同じフィールドインデックスにいるコピー元のクリーチャーカード
            uint fieldIndex = _commandSource.userCard.FieldIndex;
            // The terrain's own field index is used to find the creature.
            UserCard sourceCard = myInfo.GetCreatureUserCardByFieldIndex( fieldIndex );
            // コピー元となるクリーチャーカードが存在しない場合は
            // 処理しない
            if( sourceCard != null ) {
                var battleInfoHelper = new BattleTargetInfoHelper( _battleInfo, _subSkillTargetInfo );
                // Example: 3 target cells put the same CardInfo into the list 3 times, one entry
                // per cell.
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
                // Only one deploy command is queued, covering every target cell.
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
