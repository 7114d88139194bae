/*
 * Adds newly created cards of one configured card id to every user covered by the sub-skill's
 * targets. The card id and the number of copies are read from the sub-skill arguments. For each
 * targeted user, the iterator callback builds that many external-card additions through
 * LogicCommandFactory and queues them for the caller to run. The result data reports the per-user
 * copy count.
 */
using Config = Mana.Model.Config;
using Mana.Model.Card;
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 指定されたカードIDのカードを外部から追加するスキルコマンド。
    /// </summary>
    public class AddExternalCardByCardIdSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Argument positions: the card id to create, then how many copies each targeted user
        /// receives.
        /// </summary>
        private const int _CARD_ID_INDEX = 0;
        private const int _NUM_INDEX = 1;

        /// <summary>コンストラクター</summary>
        public AddExternalCardByCardIdSkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo) commandBuildInfo, true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var addCardId = (uint)this._subSkill.argList[_CARD_ID_INDEX];
            var addCardNum = this._subSkill.argList[_NUM_INDEX];

            var nextQueue = new Queue<ILogicCommand>();

            var battleTargetInfoIterator = new BattleTargetInfoIterator(this._battleInfo);
            battleTargetInfoIterator.ForEachBattleUser(this._subSkillTargetInfo, battleUser =>
            {
                // Each addition names the acting user as the actor and the iterated user's side as
                // the receiver.
                var commandTargetInfo = new BattleTargetInfo(
                    this._subSkillTargetInfo.ActionUserId, battleUser.Side.UserId
                );
                // Example: two targeted users and a count of 3 queue 6 additions; a count of zero
                // or less queues none.
                for (var addIndex = 0 ; addIndex < addCardNum ; ++addIndex)
                {
                    // Create is called inside the loop, once per copy, so each addition is built
                    // from the result of its own call.
                    var cardInfo = CardInfo.Create(addCardId);
                    var commandBuildInfo = new AddExternalCardCommandBuildInfo
                    (
                        commandSource: this._commandSource,
                        battleInfo: this._battleInfo,
                        battleTargetInfo: commandTargetInfo,
                        battleLogData: this._battleLogData,                        
                        cardInfo: cardInfo
                    );

                    nextQueue.Enqueue(
                        LogicCommandFactory.Build(commandBuildInfo)
                    );
                }
            });

            var skill = this._subSkill;
            var commandSource = this._commandSource;
            BattleInfo battleInfo = this._battleInfo;
            var subSkillTargetInfo = this._subSkillTargetInfo;
            var skillType = skill.skillType;
            // The value is the per-user count, so 3 in the example above even though 6 commands
            // are queued.
            int value = addCardNum;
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
