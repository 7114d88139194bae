/*
 * Restores mana to the acting user by summing one stat over every creature card in the targets:
 * current power, current life or cost, chosen by the first argument. The argument is first
 * asserted to be a defined reference type. The iterator then visits each targeted creature card,
 * and _GetAddedMana converts each one to an amount. The sum is queued as a single mana change when
 * positive, and the result data reports zero instead of the granted amount.
 */
using Config = Mana.Model.Config;
using Mana.Model.Card;
using System.Collections.Generic;
using System;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// ユニットが場に出ている場合、 ユニットの能力を参照してマナを回復するスキルコマンド。
    /// </summary>
    public class AddManaByUnitParameterSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Numbered from 1, so argument 0 or anything above 3 fails the assertion in _Execute.
        /// </summary>
        private enum ReferenceType
        {
            /// <summary>現在の攻撃力</summary>
            ATK = 1,
            /// <summary>現在のHP</summary>
            HP,
            /// <summary>コスト</summary>
            COST,
        }

        private const int _REFERENCE_TYPE_INDEX = 0;

        /// <summary>コンストラクター</summary>
        public AddManaByUnitParameterSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }
        
        protected override LogicCommandResultInfo _Execute()
        {
            int referenceTypeInt = this._subSkill.argList[_REFERENCE_TYPE_INDEX];
            // Checked before the cast so that an undefined number is reported with its raw value.
            MANA_ASSERT.IsTrue(Enum.IsDefined(typeof(ReferenceType), referenceTypeInt), Config.ErrorCode.INVALID_PARAMETERS,
                "未定義の参照タイプです argList[0]: " + referenceTypeInt
            );
            var referenceType = (ReferenceType)referenceTypeInt;

            var nextQueue = new Queue<ILogicCommand>();

            var addedMana = 0;

            var battleTargetInfoIterator = new BattleTargetInfoIterator(this._battleInfo);
            // Each visited card adds to one running total. Example: two creatures with life 3 and
            // 4 under the HP reference give 7 mana.
            battleTargetInfoIterator.ForEachCreatureUserCard(
                battleTargetInfo: this._subSkillTargetInfo,
                action: userCard =>
                {
                    addedMana += this._GetAddedMana(userCard, referenceType);
                }
            );

            // Targets with no creature cards, or stats that sum to zero or less, queue nothing.
            if (addedMana > 0)
            {
                // All of the mana goes to the acting user, whichever side the counted creatures
                // are on.
                var commandBuildInfo = new ChangeManaCommandBuildInfo
                (
                    commandSource: this._commandSource,
                    battleInfo: this._battleInfo,
                    battleTargetInfo: new BattleTargetInfo(this._subSkillTargetInfo.ActionUserId, this._subSkillTargetInfo.ActionUserId),
                    battleLogData: this._battleLogData,                    
                    value: addedMana
                );
                
                nextQueue.Enqueue(
                    LogicCommandFactory.Build(commandBuildInfo)
                );
            }

            var skill = this._subSkill;
            var commandSource = this._commandSource;
            BattleInfo battleInfo = this._battleInfo;
            var subSkillTargetInfo = this._subSkillTargetInfo;
            var skillType = skill.skillType;
            const int value = 0;
            var logicResultData = new SubSkillLogicResultData(
                commandSource: commandSource,
                battleInfo: battleInfo,
                subSkill: skill,
                targetValueSet: new TargetValueSet(subSkillTargetInfo, skillType, value, 0, 0, false, false),
                uiInfo: null,
                seId: 0,
                battleLogData: this._battleLogData
            );

            return new LogicCommandResultInfo(logicResultData, nextQueue);
        }

        /// <summary>
        /// Returns the chosen stat of one card, cast to int; values outside the three cases throw
        /// NotImplementedException.
        /// </summary>
        private int _GetAddedMana(UserCard userCard, ReferenceType referenceType)
        {
            switch (referenceType)
            {
                case ReferenceType.ATK:
                    return (int)userCard.GetCurrentPower();
                case ReferenceType.HP:
                    return (int)userCard.GetCurrentLife();
                case ReferenceType.COST:
                    return (int)userCard.GetCost();
            }

            throw new NotImplementedException("未定義の参照タイプです:" + referenceType);
        }
    }
}
