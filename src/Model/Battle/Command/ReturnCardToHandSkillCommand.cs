/*
 * Sends every creature card among the sub-skill's targets back to its owner's hand, queuing one
 * return command per card. Cells without a creature add nothing. The result is returned even when
 * the queue ends up empty.
 */
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;
namespace Mana.Model.Battle.Command
{
	public class ReturnCardToHandSkillCommand : SubSkillLogicCommandBase
	{
		public ReturnCardToHandSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			Queue<ILogicCommand> childQueue = new Queue<ILogicCommand>();
			BattleTargetInfoIterator battleTargetInfoIterator = new BattleTargetInfoIterator(this._battleInfo);
			battleTargetInfoIterator.ForEachCreatureUserCard(this._subSkillTargetInfo, delegate(UserCard userCard)
			{
				// Each command targets only this card's cell, using its current field index and
				// the user id of the side it now stands on. The original action user id is kept.
				ReturnCardToHandCommandBuildInfo commandBuildInfo = new ReturnCardToHandCommandBuildInfo(this._commandSource, this._battleInfo, new BattleTargetInfo(this._subSkillTargetInfo.ActionUserId, new TargetFieldArea(userCard.FieldIndex, userCard.CurrentSide.UserId)), this._battleLogData);
				childQueue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
			});
			SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(this._commandSource, this._battleInfo, this._subSkill, new TargetValueSet(this._subSkillTargetInfo, this._subSkill.skillType, 0, 0, 0, false, false), null, 0u, this._battleLogData);
			return new LogicCommandResultInfo(logicResultData, childQueue, false);
		}
	}
}
