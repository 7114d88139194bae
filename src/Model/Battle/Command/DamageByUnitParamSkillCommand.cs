/*
 * Deals damage to each targeted creature equal to one of that creature's own current values,
 * chosen by argList[0]: power, life or cost. The constructor fills a dictionary that maps each
 * ParamType to a getter. _Execute then walks the targets with BattleTargetInfoIterator and adds
 * each creature with its looked-up value to a DamageMultiCommandBuildInfoHelper. One damage
 * command is built from the helper and queued.
 */
using System;
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <see cref="SubSkill.SkillTypeName.DAMAGE_BY_UNIT_PARAM"/>のスキル実行用
    /// </summary>
    public class DamageByUnitParamSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// <see cref="DamageByUnitParamSkillCommand"/>が使用するパラメータのタイプ
        /// </summary>
        public enum ParamType
        {
            /// <summary>
            /// 攻撃力
            /// </summary>
            Power = 1,

            /// <summary>
            /// 体力
            /// </summary>
            Toughness = 2,

            /// <summary>
            /// コスト
            /// </summary>
            Cost = 3,
        }

        /// <summary>
        /// SubSkill.argListで使用するパラメータのタイプのインデックス
        /// </summary>
        private const int _PARAM_TYPE_INDEX = 0;

        /// <summary>
        /// パラメータタイプに対応するパラメータ取得メソッドの辞書
        /// </summary>
        private Dictionary<ParamType, Func<UserCard, uint>> _paramMethodDict = new Dictionary<ParamType, Func<UserCard, uint>>();

        /// <summary>
        /// <see cref="DamageByUnitParamSkillCommand"/>のインスタンスを構築します。
        /// </summary>
        /// <param name="commandBuildInfo">
        /// <see cref="ILogicCommand.Execute"/>に渡された値。
        /// </param>
        public
        DamageByUnitParamSkillCommand( CommandBuildInfo commandBuildInfo ) : base( commandBuildInfo, true )
        {
            // Toughness reads the card's current life, so the life-based damage uses life after
            // any changes already applied.
            _paramMethodDict[ParamType.Toughness ] =
                userCard => userCard.GetCurrentLife();
            _paramMethodDict[ParamType.Power ] =
                userCard => userCard.GetCurrentPower();
            _paramMethodDict[ParamType.Cost] =
                userCard => userCard.GetCost();
        }

        /// <summary>
        /// 子クラスで実装される具体的なロジックを実行します。
        /// </summary>
        protected override
        LogicCommandResultInfo
        _Execute()
        {
            // The helper's source target carries only the action user ID; the damaged creatures
            // are added one by one below.
            var helper = new DamageMultiCommandBuildInfoHelper(
                _commandSource,
                _battleInfo,
                new BattleTargetInfo( _subSkillTargetInfo.ActionUserId ),
                _battleLogData );
            var iterator = new BattleTargetInfoIterator( _battleInfo );
            // The value is read from the creature being damaged. Example: with argList[0] = 1 and
            // a target whose power is 4, that target takes 4. A type other than 1–3 is not in the
            // dictionary, and the indexer throws.
            iterator.ForEachCreatureUserCard(
                _subSkillTargetInfo,
                targetCreature =>
                    helper.Add( targetCreature, _paramMethodDict[(ParamType)_subSkill.argList[_PARAM_TYPE_INDEX]] ( targetCreature ) ) );

            var commandQueue = new Queue<ILogicCommand>();
            // Build is called once after all targets are added, so a single command carries every
            // creature's damage.
            commandQueue.Enqueue( LogicCommandFactory.Build( helper.Build() ) );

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
