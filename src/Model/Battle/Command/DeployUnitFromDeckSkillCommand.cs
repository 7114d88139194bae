/*
 * Takes creatures that match a parameter comparison out of the acting user's deck and deploys them
 * to the first target area. A RemoveCardFromDeck command is queued that asks for as many creatures
 * as that area has field indexes. Its callback receives the removal result; if any cards were
 * removed, it returns a DeployMulti command whose area is trimmed to the number of removed cards.
 * The deploy is therefore built only after the removal, and only for cards actually taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.DEPLOY_UNIT_FROM_DECK"/>のスキル実行用
    /// </summary>
    public class DeployUnitFromDeckSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// 参照タイプのSubSkill.argListのインデックス
        /// </summary>
        private const int _TARGET_REFERENCE_TYPE_INDEX = 0;

        /// <summary>
        /// 参照比較値のSubSkill.argListのインデックス
        /// </summary>
        private const int _TARGET_REFERENCE_COMPARE_VALUE_INDEX = 1;

        /// <summary>
        /// 参照比較タイプのSubSkill.argListのインデックス
        /// </summary>
        private const int _TARGET_REFERENCE_COMPARE_TYPE_INDEX = 2;

        /// <summary>
        /// <see cref="DeployUnitFromDeckSkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo"><see cref="ILogicCommand.Execute"/>に渡された値。</param>
        public
        DeployUnitFromDeckSkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, true )
        {
            
        }

        /// <summary>
        /// 子クラスで実装される具体的なロジックを実行します。
        /// </summary>
        protected override
        LogicCommandResultInfo
        _Execute()
        {
            var commandQueue            = new Queue<ILogicCommand>();
            // The requested count is the number of field indexes in TargetFieldAreas[0], so the
            // first area must exist. The argument indices map to reference type 0, compare type 2
            // and compare value 1 at the call site.
            var removeCardFromDeckCommandBuildInfo       = new RemoveCardFromDeckCommandBuildInfo(
                _commandSource,
                _battleInfo,
                new BattleTargetInfo( _commandSource.userId, _commandSource.userId ),
                ( uint )_subSkillTargetInfo.TargetFieldAreas[0 ].FieldIndexes.Length,
                CardType.Creature,
                ( CompareReferenceCondition.ReferenceType )_subSkill.argList[_TARGET_REFERENCE_TYPE_INDEX],
                ( CompareReferenceCondition.CompareType )_subSkill.argList[_TARGET_REFERENCE_COMPARE_TYPE_INDEX],
                _subSkill.argList[_TARGET_REFERENCE_COMPARE_VALUE_INDEX],
                false,
                0u,
                _battleLogData,
                subSkillLogicResult => {
                    // The callback expects the removal's result data to be first in the queue.
                    List<CardInfo> cardInfoList = ((RemoveCardFromDeckCommandResultData)subSkillLogicResult.LogicResultDataQueue.FirstOrDefault()).CardInfoList;

                    // Returning null means no deploy follows when no matching creature was
                    // removed.
                    if( cardInfoList.Count == 0) {
                        return null;
                    }

                    var targetFieldArea = _subSkillTargetInfo.TargetFieldAreas[0];
                    // Example: area indexes {4, 5, 6} with 2 removed cards give {4, 5}. GetRange
                    // needs the card count to be no larger than the area, which is the count
                    // requested from the removal.
                    uint[] newTargetFieldAreaIndexs = targetFieldArea.FieldIndexes.ToList().GetRange(0, cardInfoList.Count).ToArray();
                    // The trimmed area keeps the original side's user ID, so the cards land on the
                    // same side.
                    var newTargetFieldArea = new TargetFieldArea(newTargetFieldAreaIndexs, targetFieldArea.TargetSideUserId );
                    var newTargetInfo = new BattleTargetInfo( _subSkillTargetInfo.ActionUserId, newTargetFieldArea );


                    // This command is constructed directly and handed back through the callback,
                    // not enqueued through LogicCommandFactory.
                    var deployMultiCommand = new DeployMultiCommand( new DeployMultiCommandBuildInfo(
                        _commandSource,
                        _battleInfo,
                        newTargetInfo,
                        null,
                        _battleLogData,
                        cardInfoList ));

                    return deployMultiCommand;
                } );
            // Only the removal command is queued here; the deploy exists only through the callback
            // above.
            commandQueue.Enqueue( LogicCommandFactory.Build( removeCardFromDeckCommandBuildInfo ) );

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
