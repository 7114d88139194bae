/*
 * Creates the terrain card that belongs to the acting user's guardian alliance, and queues an
 * UpdateTerrain command that also plays the effect named by argList[0]. The terrain is found from
 * the first card status master record whose type is Terrain and whose alliance matches. Its ID is
 * multiplied by ten to give the terrain card ID, which is also recorded in the result's
 * TargetValueSet.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.CREATE_TERRAIN_BY_ALLIANCEID"/>のスキル実行用
    /// </summary>
    public class CreateTerrainByAllianceIdSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// 生成する地形カードのエフェクトIDのSubSkill.argListのインデックス
        /// </summary>
        private const int _CREATE_TERRAIN_SKILL_EFFECT_ID_INDEX = 0;

        /// <summary>
        /// <see cref="CreateTerrainByAllianceIdSkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo">
        /// <see cref="ILogicCommand.Execute"/>に渡された値。
        /// </param>
        public
        CreateTerrainByAllianceIdSkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, true )
        {
        }

        /// <summary>
        /// 子クラスで実装される具体的なロジックを実行します。
        /// </summary>
        protected override
        LogicCommandResultInfo
        _Execute()
        {
            // The alliance comes from the action user in the target info, not from the command
            // source.
            BattleUser userInfo = _battleInfo.GetUserByUserId( _subSkillTargetInfo.ActionUserId );
            uint userAlianceId   = userInfo.GuardianModel.AllianceId;
            var masterRepository = new Repository.MasterData.CardStatusRepository( MasterContextMap.Default );
            // LINQ First throws if no record matches, and when several match, the master record
            // order decides which one is used.
            Model.MasterData.CardStatusModel cardStatus = masterRepository.CreateAll()
                .First( cardStatusModel =>
                    cardStatusModel.CardType == Card.CardType.Terrain &&
                    cardStatusModel.AllianceId == userAlianceId );
            MANA_ASSERT.IsNotNull( cardStatus, "AllianceId[{0}]の地形カードが存在しません", userAlianceId );
            // Example: a card status ID of 123 gives terrain card ID 1230. The product is
            // unsigned, so a very large status ID would wrap.
            uint cardId =   cardStatus.ID;
            // カードステータスのIDを10倍して地形カードのIDにする
            uint terrainCardId = cardId * 10;
            // 地形を生成する
            CardInfo terrainCardInfo = CardInfo.Create( terrainCardId );
            // Both checks run on the derived ID: it must create a card, and that card must be a
            // terrain.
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
            // One update command is queued, carrying both the terrain and the effect ID.
            var commandQueue = new Queue<ILogicCommand>();
            commandQueue.Enqueue( LogicCommandFactory.Build( buildInfo ) );

            // The derived terrain ID, not the status ID, goes into the TargetValueSet.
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
