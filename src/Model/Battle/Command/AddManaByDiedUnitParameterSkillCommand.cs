/*
 * Restores mana to the acting user by an amount read from the skill owner's own card: its current
 * power, current life or cost, chosen by the first argument. The argument and the source are both
 * asserted first. The source has to be a user card, because the amount comes from that card and
 * not from the targets. A positive amount is queued as a mana change built through
 * LogicCommandFactory, and the result data reports zero.
 */
using System;
using System.Collections.Generic;
using Mana.Model.Battle.Command;
using Mana.Model.Card;
using Config = Mana.Model.Config;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// スキルを発動したユニット自身の能力を参照してマナを回復するスキルコマンド。
    /// ユニットの能力としてのみ有効。
    /// </summary>
    public class AddManaByDiedUnitParameterSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Values start at 1, so an argument of 0 is undefined and fails the assertion in _Execute.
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
        public AddManaByDiedUnitParameterSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }
        
        protected override LogicCommandResultInfo _Execute()
        {
            int referenceTypeInt = this._subSkill.argList[_REFERENCE_TYPE_INDEX];
            // Rejects argument values other than 1, 2 or 3 before the cast, reporting the raw
            // number.
            MANA_ASSERT.IsTrue(Enum.IsDefined(typeof(ReferenceType), referenceTypeInt), Config.ErrorCode.INVALID_PARAMETERS,
                "未定義の参照タイプです argList[0]: " + referenceTypeInt
            );
            var referenceType = (ReferenceType)referenceTypeInt;

            var nextQueue = new Queue<ILogicCommand>();

            // Spells and other non-card sources are rejected, because the amount is read from the
            // source's user card.
            MANA_ASSERT.IsTrue(
                this._commandSource.sourceType == CommandSource.SourceType.UserCard,
                Config.ErrorCode.INVALID_PARAMETERS,
                "ユニットの能力としてのみ有効なスキルです。スペルなどには設定できません。"
            );

            // This is the card that owns the skill, not a target; the target info only supplies
            // the acting user who receives the mana.
            var userCard = this._commandSource.userCard;
            var addMana = this._GetAddedMana(userCard, referenceType);

            // An amount of zero or less queues nothing, for example a card whose current power is
            // 0 under the ATK reference.
            if (addMana > 0)
            {
                var commandBuildInfo = new ChangeManaCommandBuildInfo
                (
                    commandSource: this._commandSource,
                    battleInfo: this._battleInfo,
                    battleTargetInfo: new BattleTargetInfo(this._subSkillTargetInfo.ActionUserId, this._subSkillTargetInfo.ActionUserId),
                    battleLogData: this._battleLogData,                    
                    value: addMana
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
        /// Maps the reference type to one stat of the card, cast to int: a card with power 4, life
        /// 2 and cost 3 gives 4, 2 or 3 respectively. Any other value throws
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
