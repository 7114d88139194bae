/*
 * Carries out one sub-skill "do action" effect on a set of battle targets. The constructor asserts
 * and casts the integer action and operate types. DoAction then scales its input values by the
 * operate type. Parameter actions attach change or fix abilities straight onto each targeted
 * creature card; every other action builds child commands (mana change, card draws, damage, heal
 * or drain) that the returned result carries. Every path of DoAction returns exactly one
 * SubSkillLogicResultData built on the same battle log data. AddBattleLogTarget records targeted
 * units in that log only for the parameter actions.
 */
using System;
using System.Collections.Generic;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Card.Ability;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command.Util
{
    /// <summary>
    /// LogicCommand用の行為Utilクラス。
    /// </summary>
    public class LogicCommandUtilDoAction : LogicCommandUtilBase
    {
        //! SubSkill
        Mana.Model.Battle.Skill.SubSkill      _subSkill;

        //! 戦闘ログ
        Mana.Model.Battle.BattleLog.BattleLogData _battleLogData;

        //! 戦闘ログTargetListのRef
        List<BattleLogTargetBase> _battleLogTargetList;

        //! 行動タイプ。
        DoActionType _doActionType;

        //! 算出型
        OperateType _operateType;

        //! 算出値
        int _operateValue;

        /// <summary>
        /// LogicCommandUtilDoActionのインスタンスを初期化する。
        /// </summary>
        public LogicCommandUtilDoAction(
            BattleInfo battleInfo, CommandSource commandSource,
            Mana.Model.Battle.Skill.SubSkill subSkill, Mana.Model.Battle.BattleLog.BattleLogData battleLogData, List<BattleLogTargetBase> battleLogTargetList,
            int doActionTypeArg, int operateTypeArg = 0, int operateValue = 0 )
        : base( battleInfo, commandSource )
        {
            _subSkill       = subSkill;
            _battleLogData  = battleLogData;
            // Held by reference: AddBattleLogTarget appends each new log target both to
            // _battleLogData and to this list, so the caller sees the additions.
            _battleLogTargetList = battleLogTargetList;

            // The integer is cast first and then checked with Enum.IsDefined, so a number with no
            // DoActionType member trips the assert.
            MANA_ASSERT.Assert( Enum.IsDefined( typeof( DoActionType ), (DoActionType)doActionTypeArg ),
                                Config.ErrorCode.INVALID_PARAMETERS, "Not implemented DoActionType:" + doActionTypeArg );
            _doActionType   = (DoActionType)doActionTypeArg;

            // Callers that omit operateTypeArg pass 0, so 0 has to be a defined OperateType for
            // them to pass this assert.
            MANA_ASSERT.Assert( Enum.IsDefined( typeof( OperateType ), (OperateType)operateTypeArg ),
                                Config.ErrorCode.INVALID_PARAMETERS, "Not implemented OperateType:" + operateTypeArg );
            _operateType    = (OperateType)operateTypeArg;

            _operateValue   = operateValue;
        }

        /// <summary>
        /// DoActionを行う。
        /// </summary>
        public LogicCommandResultInfo DoAction( BattleTargetInfo subSkillTargetInfo, int targetCardValue, int additionalValue = 0 )
        {
            // value1 drives every action. value2 is used only for the life part of AddAtkAndHpEach
            // and FixAtkAndHpEach.
            int value1 = targetCardValue;
            int value2 = additionalValue;
            // 除算の場合、最低1除算する。
            if ( _operateType == OperateType.Divide )
            {
                // A zero divisor is replaced by 1 and written back into the field, so this and
                // later calls divide by 1.
                _operateValue = ( ( _operateValue != 0 ) ? _operateValue : 1 );
                int polarity = Math.Sign( _operateValue );

                // Divides by the absolute divisor, rounds up, then reapplies the divisor's sign.
                // For example, 5 with divisor 2 gives ceil(2.5) = 3, and 5 with divisor -2 gives
                // -3.
                value1 = polarity * ( (int)Math.Ceiling( value1 / (double)Math.Abs( _operateValue ) ) );
                value2 = polarity * ( (int)Math.Ceiling( value2 / (double)Math.Abs( _operateValue ) ) );
            }
            // 乗算の場合、計算する。
            else if( _operateType == OperateType.Multiple )
            {
                // For example, 4 with operate value 3 becomes 12. Operate types other than Divide
                // and Multiple leave both values as passed.
                value1 = value1 * _operateValue;
                value2 = value2 * _operateValue;
            }

            BattleTargetInfoIterator battleTargetInfoIterator = new BattleTargetInfoIterator( _battleInfo );

            // -------------------------------------------------------------------------------------------------------
            // ATK後肉体変更
            // -------------------------------------------------------------------------------------------------------
            if ( ( _doActionType == DoActionType.AddAtkAndHp )      ||
                 ( _doActionType == DoActionType.AddPower )         ||
                 ( _doActionType == DoActionType.AddLife )          ||
                 ( _doActionType == DoActionType.AddAtkAndHpEach ) )
            {
                // A stat this action type does not touch keeps an add of 0.
                int addPowerValue = 0;
                int addLifeValue  = 0;

                // パワーを増加する
                if ( ( _doActionType == DoActionType.AddPower )  ||
                     ( _doActionType == DoActionType.AddAtkAndHp )  ||
                     ( _doActionType == DoActionType.AddAtkAndHpEach ) )
                {
                    addPowerValue = value1;
                }

                // ライフを増加する
                if ( ( _doActionType == DoActionType.AddLife )  ||
                     ( _doActionType == DoActionType.AddAtkAndHp ) )
                {
                    // For example, AddAtkAndHp with value1 3 adds +3 power and +3 life.
                    addLifeValue = value1;
                }
                // ライフをそれぞれ増加する
                else if ( _doActionType == DoActionType.AddAtkAndHpEach )
                {
                    // For example, AddAtkAndHpEach with value1 2 and value2 5 adds +2 power and +5
                    // life.
                    addLifeValue = value2;
                }

                battleTargetInfoIterator.ForEachCreatureUserCard( subSkillTargetInfo,
                (targetUserCard) =>
                {
                    ChangeParameterAbilityInfo changeParameterAbilityInfo =
                        new ChangeParameterAbilityInfo( _commandSource.userId, _subSkill, targetUserCard, _commandSource, addPowerValue, addLifeValue );
                    ChangeParameterAbility changeParameterAbility = new ChangeParameterAbility( changeParameterAbilityInfo );

                    // Cards that refuse the ability are skipped silently; the result below is
                    // still produced for the whole target set.
                    if( targetUserCard.CanAddAbility( changeParameterAbility ) )
                    {
                        targetUserCard.AddAbility( changeParameterAbility );
                    }
                });


                BattleLogData battleLogData = _battleLogData;
                SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(
                    _commandSource, _battleInfo, _subSkill,
                    new TargetValueSet( subSkillTargetInfo, _subSkill.skillType ),
                    null, 0, battleLogData );
                // No child commands are produced. Because the queue holds one result,
                // ShouldCheckStateBasedAction comes out true whatever the bool argument is.
                return new LogicCommandResultInfo( logicResultData, false );
            }
            // 肉体固定変更
            else if ( ( _doActionType == DoActionType.FixAtkAndHp )     ||
                      ( _doActionType == DoActionType.FixPower )        ||
                      ( _doActionType == DoActionType.FixLife )      ||
                      ( _doActionType == DoActionType.FixAtkAndHpEach ) )
            {
                // -1 is what goes through for a stat the action type does not fix; for example,
                // FixPower leaves life at -1.
                int fixPowerValue = -1;
                int fixLifeValue  = -1;

                // パワーを固定する
                if ( ( _doActionType == DoActionType.FixPower )  ||
                     ( _doActionType == DoActionType.FixAtkAndHp )  ||
                     ( _doActionType == DoActionType.FixAtkAndHpEach ) )
                {
                    fixPowerValue = value1;
                }

                // ライフを固定する
                if ( ( _doActionType == DoActionType.FixLife )  ||
                     ( _doActionType == DoActionType.FixAtkAndHp )  )
                {
                    fixLifeValue = value1;
                }
                // ライフをそれぞれ固定する
                else if ( _doActionType == DoActionType.FixAtkAndHpEach )
                {
                    // The *Each variant fixes life to the second value, so power and life can
                    // differ.
                    fixLifeValue = value2;
                }

                battleTargetInfoIterator.ForEachCreatureUserCard( subSkillTargetInfo,
                                                (targetUserCard) =>
                                                {
                                                    FixParameterAbilityInfo fixParameterAbilityInfo =
                                                        new FixParameterAbilityInfo( _commandSource.userId, _subSkill, targetUserCard, _commandSource, fixPowerValue, fixLifeValue );
                                                    FixParameterAbility fixParameterAbility = new FixParameterAbility( fixParameterAbilityInfo );

                                                    if( targetUserCard.CanAddAbility( fixParameterAbility ) )
                                                    {
                                                        targetUserCard.AddAbility( fixParameterAbility );
                                                    }
                                                });

                BattleLogData battleLogData = _battleLogData;
                SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(
                    _commandSource, _battleInfo, _subSkill,
                    new TargetValueSet( subSkillTargetInfo, _subSkill.skillType ),
                    null, 0, battleLogData );
                // Same result shape as the add branch: one result, no children.
                return new LogicCommandResultInfo( logicResultData, false );
            }

            // -------------------------------------------------------------------------------------------------------
            // その他標準的なAction
            // -------------------------------------------------------------------------------------------------------
            // Drain対象
            BattleTargetInfo drainHealTargetInfo = null;
            if ( _doActionType == DoActionType.Drain )
            {
                // A drain heals the acting user, so both the actor and the target of this info are
                // the ActionUserId.
                drainHealTargetInfo = new BattleTargetInfo( subSkillTargetInfo.ActionUserId, subSkillTargetInfo.ActionUserId );
            }

            // child logic command
            Queue< ILogicCommand > childQueue = new Queue<ILogicCommand>();

            // add mana
            if ( _doActionType == DoActionType.AddMana )
            {
                // Queues one mana change command per targeted user, each carrying the scaled
                // value1.
                battleTargetInfoIterator.ForEachBattleUser( subSkillTargetInfo,
                   ( targetUser ) =>
                   {
                       childQueue.Enqueue(
                           LogicCommandFactory.Build( new ChangeManaCommandBuildInfo(
                               _commandSource, _battleInfo, new BattleTargetInfo( subSkillTargetInfo.ActionUserId, targetUser.UserId ), _battleLogData, value1 ) ) );
                   } );
            }
            // drawEqualNumberCard
            else if( _doActionType == DoActionType.DrawEqualNumberCard )
            {
                battleTargetInfoIterator.ForEachBattleUser( subSkillTargetInfo,
                   ( targetUser ) =>
                   {
                       // Draws only enough cards to bring the hand up to value1. For example,
                       // value1 5 with 3 cards in hand queues 2 draws, and 6 cards queues none.
                       int loopCnt = value1 - targetUser.CardInfoListInHand.Count;
                       loopCnt = ( loopCnt > 0 ) ? loopCnt : 0;
                       for ( int i = 0; i < loopCnt; i++ )
                       {
                           childQueue.Enqueue(
                               LogicCommandFactory.Build( new DrawCardCommandBuildInfo(
                                   _commandSource, _battleInfo,
                                   new BattleTargetInfo( subSkillTargetInfo.ActionUserId, targetUser.UserId ),
                                   true,
                                   null ) ) );
                       }
                   } );
            }
            // drawCard
            else if( _doActionType == DoActionType.DrawCard )
            {
                battleTargetInfoIterator.ForEachBattleUser( subSkillTargetInfo,
                   ( targetUser ) =>
                   {
                       // value1 is captured by the lambda. Clamping it to zero is repeated for
                       // each user, but only changes it the first time. For example, value1 2
                       // queues two draw commands per targeted user.
                       value1 = ( value1 > 0 ) ? value1 : 0;
                       for ( int i = 0; i < value1; i++ )
                       {
                           childQueue.Enqueue(
                               LogicCommandFactory.Build( new DrawCardCommandBuildInfo(
                                   _commandSource, _battleInfo,
                                   new BattleTargetInfo( subSkillTargetInfo.ActionUserId, targetUser.UserId ),
                                   true,
                                   null ) ) );
                       }
                   } );
            }
            // other
            else
            {
                // Covers Damage, Heal and Drain; any other type reaching here hits the failure in
                // _BuildCommandInfo.
                CommandBuildInfo commandBuildInfo = _BuildCommandInfo( subSkillTargetInfo, drainHealTargetInfo, value1 );

                childQueue.Enqueue( LogicCommandFactory.Build( commandBuildInfo ) );
            }

            BattleLogData playSkillBattleLogData = _battleLogData;
            SubSkillLogicResultData playSkillLogicResultData = new SubSkillLogicResultData(
                _commandSource, _battleInfo, _subSkill,
                new TargetValueSet( subSkillTargetInfo, _subSkill.skillType ),
                ( drainHealTargetInfo != null ) ? new TargetValueSet( drainHealTargetInfo ) : null,
                0, playSkillBattleLogData );
            // Unlike the parameter branches, the effect itself happens later through the child
            // commands. When draining, the result also records the heal target.
            return new LogicCommandResultInfo( playSkillLogicResultData, childQueue, false );
        }

        /// <summary>
        /// 子CommandのCommandBuildInfoを作成する
        /// </summary>
        CommandBuildInfo _BuildCommandInfo( BattleTargetInfo battleTargetInfo, BattleTargetInfo drainHealTargetInfo, int value )
        {
            // Maps the action type to the build info for one multi-target child command, using the
            // same value for both numeric arguments.
            CommandBuildInfo commandBuildInfo = null;
            switch ( _doActionType )
            {
                case DoActionType.Damage:
                    // Negative values are clamped before the uint cast, so -3 becomes 0 rather
                    // than a huge unsigned amount.
                    value = ( value > 0 ) ? value : 0;
                    commandBuildInfo = new DamageMultiCommandBuildInfo(
                        _commandSource, _battleInfo, battleTargetInfo, _battleLogData,
                        (uint)value, (uint)value );
                    break;
                case DoActionType.Heal:
                    value = ( value > 0 ) ? value : 0;
                    commandBuildInfo = new HealMultiCommandBuildInfo(
                        _commandSource, _battleInfo, battleTargetInfo, _battleLogData,
                        (uint)value, (uint)value, true );
                    break;
                case DoActionType.Drain:
                    value = ( value > 0 ) ? value : 0;
                    commandBuildInfo = new DrainMultiCommandBuildInfo(
                        _commandSource, _battleInfo, battleTargetInfo, drainHealTargetInfo, _battleLogData,
                        (uint)value, (uint)value );
                    break;
                default:
                // Any other action type reports a failure and leaves the build info null.
                MANA_ASSERT.Fail( Config.ErrorCode.INVALID_PARAMETERS, "Not implemented DoActionType:" + _doActionType );
                    break;
            }

            return commandBuildInfo;
        }

        /// <summary>
        /// 戦闘ログにTargetを追加する。
        /// </summary>
        public void AddBattleLogTarget( BattleTargetInfo subSkillTargetInfo )
        {
            // Only the eight add and fix parameter actions log their targets here; every other
            // type returns at once.
            if ( ( _doActionType != DoActionType.AddAtkAndHp ) &&
                 ( _doActionType != DoActionType.AddAtkAndHpEach) &&
                 ( _doActionType != DoActionType.AddPower ) &&
                ( _doActionType != DoActionType.AddLife ) &&
                 ( _doActionType != DoActionType.FixAtkAndHp ) &&
                 ( _doActionType != DoActionType.FixAtkAndHpEach ) &&
                 ( _doActionType != DoActionType.FixPower ) &&
                ( _doActionType != DoActionType.FixLife ) )
            {
                return;
            }

            // With no log object there is nothing to add to, so the shared list is left untouched
            // as well.
            if ( _battleLogData == null )
            {
                return;
            }

            BattleTargetInfoIterator battleTargetInfoIterator = new BattleTargetInfoIterator( _battleInfo );
            battleTargetInfoIterator.ForEachCreatureUserCard( subSkillTargetInfo,
                (userCard) =>
                {
                    // Ownership in the log follows the card's controller, not the skill user, so a
                    // targeted opponent card is logged as Opponent.
                    OwnerType ownerType = _battleInfo.IsSelfUser( userCard.ControllerUserId )
                        ? OwnerType.Self : OwnerType.Opponent;
                    BattleLogTargetBase battleLogTarget = new UnitTarget( ownerType, userCard );
                    _battleLogData.AddBattleLogTarget( battleLogTarget );
                    // The same target object goes into both the log data and the caller's list, so
                    // the two stay in step.
                    _battleLogTargetList.Add( battleLogTarget );
                });
        }
    }
}
