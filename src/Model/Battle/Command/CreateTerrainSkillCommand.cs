/*
 * Creates the terrain card whose ID is argList[1] and checks that it exists and is a terrain. It
 * then queues an UpdateTerrain command that also carries the effect ID from argList[0]. The
 * terrain card ID is recorded in the result's TargetValueSet.
 */
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.CREATE_TERRAIN"/>のスキル実行用
    /// </summary>
    public class CreateTerrainSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// 生成する地形カードのエフェクトIDのSubSkill.argListのインデックス
        /// </summary>
        private const int _CREATE_TERRAIN_SKILL_EFFECT_ID_INDEX = 0;

        /// <summary>
        /// 生成する地形カードのIDのSubSkill.argListのインデックス
        /// </summary>
        private const int _CREATE_TERRAIN_CARD_ID_INDEX = 1;

        /// <summary>
        /// <see cref="CreateTerrainSkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo">
        /// <see cref="ILogicCommand.Execute"/>に渡された値。
        /// </param>
        public
        CreateTerrainSkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, true )
        {
        }

        /// <summary>
        /// 子クラスで実装される具体的なロジックを実行します。
        /// </summary>
        protected override
        LogicCommandResultInfo
        _Execute()
        {
            // The card ID sits at index 1 and the effect ID at index 0; swapping them in the
            // master data would create the wrong card.
            uint terrainCardId = ( uint )_subSkill.argList[ _CREATE_TERRAIN_CARD_ID_INDEX ];

            // 地形を生成する
            CardInfo terrainCardInfo = CardInfo.Create( terrainCardId );
            // A missing card or a non-terrain card is reported with the ID taken from the
            // arguments.
            MANA_ASSERT.IsNotNull( terrainCardInfo,
                "TerrainCard ID {0} is not created!!", ( int )terrainCardId );
            MANA_ASSERT.Equals( terrainCardInfo.CardType, CardType.Terrain, Config.ErrorCode.INVALID_PARAMETERS,
                "TerrainCard ID {0} is not Terrain!!", ( int )terrainCardId );

            // 地形作成カード(地形生成系のスキル効果を持つカード)のエフェクトを再生するID
            uint effectId  = ( uint )_subSkill.argList[ _CREATE_TERRAIN_SKILL_EFFECT_ID_INDEX ];

            // 地形を更新
            var buildInfo = new UpdateTerrainCommandBuildInfo(
                _commandSource,
                _battleInfo,
                _subSkillTargetInfo,
                _battleLogData,
                terrainCardInfo,
                effectId );
            // A single update command is queued, carrying the created terrain and the effect ID.
            var commandQueue = new Queue<ILogicCommand>();
            commandQueue.Enqueue( LogicCommandFactory.Build( buildInfo ) );

            // The result records the terrain card ID so the chosen terrain is visible in the
            // target value set.
            var logicResultDataBase = new SubSkillLogicResultData(
                _commandSource,
                _battleInfo,
                _subSkill,
                new TargetValueSet( _subSkillTargetInfo, _subSkill.skillType, ( int )terrainCardId ),
                null,
                0,
                _battleLogData );

            return new LogicCommandResultInfo( logicResultDataBase, commandQueue );
        }
    }
}
