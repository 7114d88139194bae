/*
 * Multiplies the current power, life or both of each targeted non-terrain card by an integer
 * factor taken from the sub-skill arguments. For each target the increase is the current value
 * times (factor − 1). If the new life would exceed the card's current max life, a
 * FixParameterAbility is attached that pins both values. Otherwise any power gain is attached as a
 * ChangeParameterAbility, and the life gain is queued as a heal command. The heal commands go back
 * with a SubSkillLogicResultData in one LogicCommandResultInfo.
 */
using System.Collections.Generic;
using Mana.Model.Card;
using Mana.Model.Card.Ability;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.CHANGE_PARAMETER_MULTIPLICATIVELY"/>のスキル実行用
    /// </summary>
    public class ChangeParameterMultiplicativelySkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// 操作対象パラメータタイプのSubSkill.argListのインデックス
        /// </summary>
        private const int _TARGET_PARAMETER_INDEX = 0;

        /// <summary>
        /// 倍率のSubSkill.argListのインデックス
        /// </summary>
        private const int _MULTIPLE_NUM_INDEX = 1;

        /// <summary>
        /// 最小の倍率
        /// </summary>
        private const int _MINIMUM_MULTIPLE_NUM = 1;

        /// <summary>
        /// 操作対象パラメータタイプ
        /// </summary>
        private enum _ParameterType
        {
            /// <summary>
            /// These values are compared with argList[0] in the switch below; 3 applies the factor
            /// to both power and life.
            /// </summary>
            Power = 1,
            Life = 2,
            PowerAndLife = 3,
        }

        /// <summary>
        /// <see cref="ChangeParameterMultiplicativelySkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo"><see cref="ILogicCommand.Execute"/>に渡された値。</param>
        public
        ChangeParameterMultiplicativelySkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, false )
        {
        }

        /// <summary>
        /// 子クラスで実装される具体的なロジックを実行します。
        /// </summary>
        protected override
        LogicCommandResultInfo
        _Execute()
        {
            // argList[0] selects which parameter to scale, and argList[1] holds the factor; both
            // must be present in the master data.
            int targetParameter = _subSkill.argList[_TARGET_PARAMETER_INDEX];
            int multipleNum = _subSkill.argList[_MULTIPLE_NUM_INDEX];
            // A factor below 1 fails the assertion. A factor of exactly 1 makes every difference
            // below zero, so nothing is multiplied.
            if( multipleNum < _MINIMUM_MULTIPLE_NUM ) {
                MANA_ASSERT.Fail( Config.ErrorCode.INVALID_PARAMETERS, "倍率は1以上に設定してください" );
            }

            var helper = new BattleTargetInfoHelper( _battleInfo, _subSkillTargetInfo );
            // Each entry is cast to UserCard below, so every non-terrain life model returned here
            // must be a UserCard or the cast throws.
            List<ILifeModel> lifeModels = helper.GetMultiLifeModelWithoutTerrain();
            var commandQueue = new Queue<ILogicCommand>();

            for( int i = 0, size = lifeModels.Count; i < size; ++i ) {
                var targetCreatureUserCard = ( UserCard )lifeModels[ i ];

                // Example: current power 3, factor 2 gives diffPower = 3 × (2 − 1) = 3, so
                // nextPower is 6. A parameter the type does not select keeps a difference of 0.
                int diffPower = 0;
                int diffLife = 0;
                switch( targetParameter ) {
                    case ( int )_ParameterType.Power:
                        diffPower = ( int )targetCreatureUserCard.GetCurrentPower() * ( multipleNum - _MINIMUM_MULTIPLE_NUM );
                        break;
                    case ( int )_ParameterType.Life:
                        diffLife = ( int )targetCreatureUserCard.GetCurrentLife() * ( multipleNum - _MINIMUM_MULTIPLE_NUM );
                        break;
                    case ( int )_ParameterType.PowerAndLife:
                        diffPower = ( int )targetCreatureUserCard.GetCurrentPower() * ( multipleNum - _MINIMUM_MULTIPLE_NUM );
                        diffLife = ( int )targetCreatureUserCard.GetCurrentLife() * ( multipleNum - _MINIMUM_MULTIPLE_NUM );
                        break;
                    default:
                        // If the assertion returns, both differences stay 0 for this target.
                        MANA_ASSERT.Fail( Config.ErrorCode.INVALID_PARAMETERS, "正しいタイプを設定してください" );
                        break;
                }

                int nextPower = ( int )targetCreatureUserCard.GetCurrentPower() + diffPower;
                int nextLife = ( int )targetCreatureUserCard.GetCurrentLife() + diffLife;
                // Example: life 4, max life 5, factor 2 gives nextLife 8, which is above 5. The
                // new values are then pinned through a fix ability instead of a heal, and the fix
                // ability receives nextLife 8 unchanged.
                if( nextLife > ( int )targetCreatureUserCard.GetCurrentMaxLife() ) {
                    if( diffPower == 0 ) {
                        // Powerを1以上で固定に設定するとUnCompleteとなってしまい、ゲームが止まるため
                        // ( Assets/Script/Model/Card/Ability/FixParameterAbility.cs F1305 )
                        nextPower = -1;
                    }

                    // 体力が現在の最大体力を超える場合は続く前の攻撃力を固定の値にする
                    var fixParameterAbilityInfo = new FixParameterAbilityInfo(
                        _commandSource.userId,
                        _subSkill,
                        targetCreatureUserCard,
                        _commandSource,
                        nextPower,
                        nextLife );
                    var fixParameterAbility = new FixParameterAbility( fixParameterAbilityInfo, false );
                    targetCreatureUserCard.AddAbility( fixParameterAbility );
                } else if( diffPower > 0 ) {
                    // 体力が現在の最大体力を超えない場合は現在の攻撃力に加算する
                    var changeParameterAbilityInfo = new ChangeParameterAbilityInfo(
                        _commandSource.userId,
                        _subSkill,
                        targetCreatureUserCard,
                        _commandSource,
                        diffPower,
                        0 );
                    // Only the power difference goes into this ability; life is raised separately
                    // by the heal queued below.
                    var changeParameterAbility = new ChangeParameterAbility( changeParameterAbilityInfo, false );
                    targetCreatureUserCard.AddAbility( changeParameterAbility );
                }

                // This is the negation of the check above, so a target gets either a
                // fixed-parameter ability or a heal, never both.
                if( nextLife <= ( int )targetCreatureUserCard.GetCurrentMaxLife() ) {
                    // Because the factor is at least 1, nextLife is never below the current life
                    // and the unsigned subtraction stays non-negative. Example: life 2, max 5,
                    // factor 2 gives nextLife 4, so the heal is 2, passed as both the minimum and
                    // the maximum.
                    uint targetUpLife = ( uint )nextLife - targetCreatureUserCard.GetCurrentLife();
                    var healMultiCommandBuildInfo = new HealMultiCommandBuildInfo(
                        _commandSource,
                        _battleInfo,
                        new BattleTargetInfo( _commandSource.userId, targetCreatureUserCard ),
                        _battleLogData,
                        targetUpLife,
                        targetUpLife );
                    commandQueue.Enqueue( LogicCommandFactory.Build( healMultiCommandBuildInfo ) );
                }
            }

            // ---------------------------------- コマンド構築・結果情報生成 ---------------------------------- //

            var logicResultDataBase = new SubSkillLogicResultData(
                _commandSource,
                _battleInfo,
                _subSkill,
                new TargetValueSet( _subSkillTargetInfo, _subSkill.skillType ),
                null,
                _groupId,
                _battleLogData );

            // Heal commands are queued in the same order as the target list.
            return new LogicCommandResultInfo( logicResultDataBase, commandQueue );
        }
    }
}
