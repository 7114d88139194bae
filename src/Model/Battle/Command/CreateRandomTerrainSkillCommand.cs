/*
 * Chooses one terrain card ID at random from the non-zero sub-skill arguments and creates its
 * CardInfo. It checks that the card exists and is a terrain, then queues an UpdateTerrain command
 * for it. The random draw uses the battle's InternalRandom, and the chosen ID is also stored in
 * the result's TargetValueSet.
 */
using Mana.Model.Card;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.CREATE_RANDOM_TERRAIN"/>のスキル実行用
    /// </summary>
    public class CreateRandomTerrainSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// <see cref="CreateRandomTerrainSkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo">
        /// <see cref="ILogicCommand.Execute"/>に渡された値。
        /// </param>
        public
        CreateRandomTerrainSkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, true )
        {
        }

        /// <summary>
        /// 子クラスで実装される具体的なロジックを実行します。
        /// </summary>
        protected override
        LogicCommandResultInfo
        _Execute()
        {
            // MasterID0はパラメータ変更抽選スキルの前提行動を現す制約であり、生成する地形の配列には入れない
            var terrainCardIds = _subSkill.argList.Where( id => id != 0 ).ToList();

            MANA_ASSERT.IsNotNull( terrainCardIds.Count == 0,
                "No target terrain card ids. Invalid data is probably set in the master data." );

            // Example: argList {0, 501, 502} filters to {501, 502}. Next(0, 2) then yields index 0
            // or 1, and each index is usable directly on the list.
            int index = _battleInfo.InternalRandom.Next( 0, terrainCardIds.Count );
            var cardId = ( uint )terrainCardIds[ index ];
            // 地形を生成する
            CardInfo terrainCardInfo = CardInfo.Create( cardId );
            // CardInfo.Create must return a card for the chosen ID, and that card must be of type
            // Terrain; either failure is reported with the ID.
            MANA_ASSERT.IsNotNull( terrainCardInfo,
                "TerrainCard ID {0} is not created!!", ( int )cardId );
            MANA_ASSERT.Equals( terrainCardInfo.CardType, CardType.Terrain, Config.ErrorCode.INVALID_PARAMETERS,
                "TerrainCard ID {0} is not Terrain!!", ( int )cardId );

            // 地形を更新
            var buildInfo = new UpdateTerrainCommandBuildInfo(
                _commandSource,
                _battleInfo,
                _subSkillTargetInfo,
                _battleLogData,
                terrainCardInfo );
            // Exactly one update command is queued, carrying the single created terrain.
            var commandQueue = new Queue<ILogicCommand>();
            commandQueue.Enqueue( LogicCommandFactory.Build( buildInfo ) );

            // The chosen card ID is passed into the TargetValueSet so the result records which
            // terrain was picked.
            var logicResultDataBase = new SubSkillLogicResultData(
                _commandSource,
                _battleInfo,
                _subSkill,
                new TargetValueSet( _subSkillTargetInfo, _subSkill.skillType, ( int )cardId ),
                null,
                0,
                _battleLogData );

            return new LogicCommandResultInfo( logicResultDataBase, commandQueue );
        }
    }
}
