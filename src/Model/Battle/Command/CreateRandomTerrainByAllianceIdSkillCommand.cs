/*
 * Collects every terrain card in the randomized-skill card pool whose alliance satisfies the
 * alliance argument, and queues one UpdateTerrain command that receives the whole list.
 * LogicCommandUtilAlliance supplies both the alliance check and the flag that decides whether
 * titans are in the pool. The pool comes from the static __CardInfoRepository when it is set, and
 * from a new CardInfoRepository otherwise.
 */
using Mana.Model.Battle.Command.Util;
using Mana.Model.Card;
using Mana.Repository;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.CREATE_RANDOM_TERRAIN_BY_ALLIANCEID"/>のスキル実行用
    /// </summary>
    public class CreateRandomTerrainByAllianceIdSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// 勢力IDのSubSkill.argListのインデックス
        /// </summary>
        private const int _ALLIANCE_ID_INDEX = 0;

        /// <summary>
        /// <see cref="CreateRandomTerrainByAllianceIdSkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo">
        /// <see cref="ILogicCommand.Execute"/>に渡された値。
        /// </param>
        public
        CreateRandomTerrainByAllianceIdSkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, true )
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
            // argList[0] is cast to uint and used as the alliance ID for every check in this
            // execution.
            var logicCommandUtilAlliance = new LogicCommandUtilAlliance(
                _battleInfo,
                _commandSource,
                ( uint )_subSkill.argList[_ALLIANCE_ID_INDEX] );

            // The static property is shared by all instances; a test sets it to a mock, and null
            // falls back to the real repository.
            ICardInfoRepository cardInfoRepository = __CardInfoRepository ?? new CardInfoRepository();
            List<CardInfo> terrainCardInfoList = cardInfoRepository
                .CreateForRandomizedSkillAll( logicCommandUtilAlliance.ShouldIncludeTitans() )
                .Where( cardInfo =>
                    cardInfo.CardType == CardType.Terrain &&
                    logicCommandUtilAlliance.SatisfiesAllianceCondition( cardInfo.AllianceId ) )
                .ToList();
            // An empty candidate list fails this assertion, and the message shows the alliance
            // argument that produced it.
            MANA_ASSERT.Assert( terrainCardInfoList.Count > 0, Config.ErrorCode.UNEXPECTED_VALUE,
                "指定した勢力ID Arg1[{0}]で、地形カードを取得するには無効な値です。", _subSkill.argList[_ALLIANCE_ID_INDEX] );

            // 地形を更新
            var buildInfo = new UpdateTerrainCommandBuildInfo(
                _commandSource,
                _battleInfo,
                _subSkillTargetInfo,
                _battleLogData,
                terrainCardInfoList );
            var commandQueue = new Queue<ILogicCommand>();
            // The whole candidate list is handed to one update command rather than a single chosen
            // card.
            commandQueue.Enqueue( LogicCommandFactory.Build( buildInfo ) );

            // The result data carries group 0 and no extra value beyond the target set.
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
