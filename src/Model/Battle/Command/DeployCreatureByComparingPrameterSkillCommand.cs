/*
 * Deploys randomly chosen creatures that match both an alliance condition and a parameter
 * comparison. Arguments 1–3 build a CompareReferenceCondition, and argument 0 builds a
 * LogicCommandUtilAlliance. The randomized-skill card pool, from the static __CardInfoRepository
 * or a new CardInfoRepository, is filtered to creatures that pass both. One card is then drawn
 * independently for each target cell, and the list goes to a single DeployMulti command. If
 * nothing matches, no command is queued.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.Battle.Command.Util;
using Mana.Repository;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.DEPLOY_CREATURE_BY_COMPARING_PRAMETER"/>のスキル実行用
    /// </summary>
    public class DeployCreatureByComparingPrameterSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// 対象勢力IDのSubSkill.argListのインデックス
        /// </summary>
        private const int _TARGET_ALLIANCE_ID_INDEX = 0;

        /// <summary>
        /// 参照タイプのSubSkill.argListのインデックス
        /// </summary>
        private const int _REFERENCE_TYPE_INDEX = 1;

        /// <summary>
        /// 参照比較値のSubSkill.argListのインデックス
        /// </summary>
        private const int _REFERENCE_COMPARE_VALUE_INDEX = 2;

        /// <summary>
        /// 参照比較タイプのSubSkill.argListのインデックス
        /// </summary>
        private const int _REFERENCE_COMPARE_TYPE_INDEX = 3;

        /// <summary>
        /// <see cref="DeployCreatureByComparingPrameterSkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo">
        /// <see cref="ILogicCommand.Execute"/>に渡された値。
        /// </param>
        public
        DeployCreatureByComparingPrameterSkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, true )
        {
        }

        /// <summary>
        /// テスト容易性の為にテスト時は Mock を用いてデータベースを切り替えられるように Setter を用意しています。
        /// </summary>
        public static ICardInfoRepository __CardInfoRepository { get; set; }

        /// <summary>
        /// 子クラスで実装される具体的なロジックを実行します。
        /// </summary>
        protected override
        LogicCommandResultInfo
        _Execute()
        {
            // The constructor takes the reference type, compare value and compare type in that
            // order, which is arguments 1, 2 and 3.
            var compareReferenceCondition = new CompareReferenceCondition(
                _subSkill.argList[_REFERENCE_TYPE_INDEX],
                _subSkill.argList[_REFERENCE_COMPARE_VALUE_INDEX],
                _subSkill.argList[_REFERENCE_COMPARE_TYPE_INDEX] );
            var logicCommandUtilAlliance = new LogicCommandUtilAlliance(
                _battleInfo,
                _commandSource,
                ( uint )_subSkill.argList[_TARGET_ALLIANCE_ID_INDEX] );

            // The alliance helper decides whether titans belong in the pool before the pool is
            // created.
            bool shouldIncludeTitans = logicCommandUtilAlliance.ShouldIncludeTitans();
            // The static property is shared by all instances; it is null unless a test sets it.
            ICardInfoRepository cardInfoRepository = __CardInfoRepository ?? new CardInfoRepository();
            List<CardInfo> cardInfoList = cardInfoRepository.CreateForRandomizedSkillAll( shouldIncludeTitans )
                .Where( cardInfo =>
                    cardInfo.CardType == CardType.Creature &&
                    logicCommandUtilAlliance.SatisfiesAllianceCondition( cardInfo.AllianceId ) &&
                    compareReferenceCondition.SatisfiesCondition( cardInfo ) )
                .ToList();
            var commandQueue = new Queue<ILogicCommand>();
            // An empty candidate list is not treated as an error here; the skill just deploys
            // nothing.
            if( cardInfoList.Count > 0 ) {
                var battleInfoHelper = new BattleTargetInfoHelper( _battleInfo, _subSkillTargetInfo );
                uint targetCellNum = battleInfoHelper.GetTargetCellNum();

                var randomCardInfoList = new List<CardInfo>();
                for( uint i = 0; i < targetCellNum; ++i ) {
                    // Draws are made with replacement. Example: 4 candidates and 2 cells give two
                    // independent indices in 0–3, so the same creature may be deployed twice.
                    int index = _battleInfo.InternalRandom.Next( 0, cardInfoList.Count );
                    CardInfo randomCardInfo = cardInfoList[index];
                    randomCardInfoList.Add( randomCardInfo );
                }

                var buildInfo = new DeployMultiCommandBuildInfo(
                    _commandSource,
                    _battleInfo,
                    _subSkillTargetInfo,
                    null,
                    _battleLogData,
                    randomCardInfoList );
                // One deploy command carries the drawn cards in cell order.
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
