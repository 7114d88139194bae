/*
 * Destroys the targeted creatures and grants their attack power as mana to the skill's acting
 * user. A type argument chooses whether the powers are summed or only the highest one counts.
 * Destruction is requested through the logic command API before the targeted field slots are read.
 * The mana change is queued as a follow-up command only when the computed amount is positive, and
 * the result data itself reports a value of zero.
 */
using System.Collections.Generic;
using Config = Mana.Model.Config;
using Mana.Model.Card;
using Mana.Model.Battle.Command;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 破壊されるユニットの攻撃力によって回復値を決め、そのマナを付与をするスキルコマンド。
    /// </summary>
    public class AddManaByDestroyCreatureAtkSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Chooses how power becomes mana, read from argument 0 as an integer: 0 sums every power,
        /// 1 keeps only the largest.
        /// </summary>
        private enum AddType
        {
            /// <summary>すべての攻撃力を加算する</summary>
            AllAttackAdd,
            /// <summary>もっとも攻撃力が高いもの</summary>
            MostAttack,
        }

        private const int _ADD_MANA_TYPE_INDEX = 0;
        /// <summary>コンストラクター</summary>
        public AddManaByDestroyCreatureAtkSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // A value outside the two members matches neither branch below, so the total stays 0
            // and no mana is queued.
            var addType = (AddType)(this._subSkill.argList[_ADD_MANA_TYPE_INDEX]);

            var nextQueue = new Queue<ILogicCommand>();

            // This runs before the power lookup, so the loop below reads the field state as it
            // stands after the destroy call.
            this._logicCommandAPI.DestroyCreature(this._subSkillTargetInfo);

            var addMana = 0;
            var iterator = new BattleTargetInfoIterator(this._battleInfo);
            iterator.ForEachFieldIndex(this._subSkillTargetInfo, (userId, fieldIndex)=>
            {
                var battleUser = this._battleInfo.GetUserByUserId(userId);
                var userCard = battleUser.GetCreatureUserCardByFieldIndex(fieldIndex);
                // Empty field slots are skipped and add nothing.
                if (userCard != null)
                {
                    if (addType == AddType.AllAttackAdd)
                    {
                        addMana += (int)userCard.GetCurrentPower();
                    }
                    else if (addType == AddType.MostAttack && addMana < userCard.GetCurrentPower())
                    {
                        // The total starts at 0, so in this mode powers of 0 or less never replace
                        // it. Example: powers 3, 5 and 2 give 5 here and 10 when summed.
                        addMana = (int)userCard.GetCurrentPower();
                    }
                }
            });

            // Mana is granted only when the total is above zero; otherwise the follow-up queue
            // stays empty.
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
    }
}
