/*
 * Turns each targeted creature into a card chosen at random from the card IDs listed in the
 * sub-skill arguments. It does this by queuing one change-creature child command per target, and
 * all of them share a single group ID.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Card;
using Mana.Model.Card.Ability;
using Mana.Repository;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 対象を候補カードのいずれかにランダムに変化させるスキルのコマンドです.
	/// </summary>
    public class ChangeCreatureSkillCommand : SubSkillLogicCommandBase
    {
        public ChangeCreatureSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
        }

		protected override LogicCommandResultInfo _Execute()
		{
			// Arguments of 0 or less are dropped, so unused slots do not become candidates. A
			// repeated ID stays in the list twice and is therefore drawn more often.
			var cardIdCandidateList = _subSkill
				.argList
				.Where(arg => arg > 0)
				.Select(arg => (uint)arg)
				.ToList();
			
			var childQueue = new Queue<ILogicCommand>();
			var iter = new BattleTargetInfoIterator(_battleInfo);
			var groupId = _battleInfo.GetSequentialCommandGroupID();
			iter.ForEachCreatureUserCard(_subSkillTargetInfo, (userCard) =>
			{
				// Each target makes its own draw, so two targets can turn into different cards.
				int index = _battleInfo.InternalRandom
					.Next(0, cardIdCandidateList.Count);
				var selectedCardId = cardIdCandidateList[index];
				var changeCommandInfo = new ChangeCreatureCommandBuildInfo(
					_commandSource,
					_battleInfo,
					new BattleTargetInfo(
						_subSkillTargetInfo.ActionUserId,
						new TargetFieldArea(
							userCard.FieldIndex,
							userCard.CurrentSide.UserId)),
					groupId,
					_battleLogData,
					CardInfo.Create(selectedCardId));
				childQueue.Enqueue(LogicCommandFactory.Build(changeCommandInfo));
			});

			var logicResultData = new SubSkillLogicResultData(_commandSource, _battleInfo, _subSkill, new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType), null, 0, _battleLogData);
			return new LogicCommandResultInfo(logicResultData, childQueue);
		}
    }
}
