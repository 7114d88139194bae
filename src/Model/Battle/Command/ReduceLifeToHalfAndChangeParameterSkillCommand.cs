/*
 * Halves life on the sub-skill's targets, then turns the amount of life lost into a parameter
 * change. A second target set, chosen by argList[0], receives that change. If that second set
 * holds no life models, nothing is queued and a false result is returned. Otherwise a life-change
 * command is queued with a callback, which runs once the life change is known and adds a
 * ChangeParameterAbility to each card in the second set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Mana.Model.Config;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Model.Card.Ability;
namespace Mana.Model.Battle.Command
{
	public class ReduceLifeToHalfAndChangeParameterSkillCommand : SubSkillLogicCommandBase
	{
		/// <summary>
		/// Coefficient handed to the life-change command; it is the 0.5 that gives the halving.
		/// </summary>
		private const float _REDUCE_LIFE_COEFFICIENT = 0.5f;

		private enum _ArgListIndexMap
		{

			AffectTargetType,
			OperateValue
		}

		public ReduceLifeToHalfAndChangeParameterSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			// argList[0] builds the skill target that decides which units get the parameter
			// change; these are separate from the targets whose life is halved.
			SkillTarget skillTarget = SkillTargetFactory.Build(this._subSkill.argList[0]);
			BattleTargetInfo battleTargetInfo = skillTarget.UpdateBattleTargetInfo(this._commandSource, this._battleInfo, null, 9999u);
			BattleTargetInfoHelper helper = new BattleTargetInfoHelper(this._battleInfo, battleTargetInfo);
			List<ILifeModel> multiLifeModelWithoutTerrain = helper.GetMultiLifeModelWithoutTerrain();
			if (multiLifeModelWithoutTerrain.Count == 0)
			{
				return new LogicCommandResultInfo(false);
			}
			Queue<ILogicCommand> queue = new Queue<ILogicCommand>();
			ChangeLifeCommandBuildInfo commandBuildInfo = new ChangeLifeCommandBuildInfo(this._commandSource, this._battleInfo, this._subSkillTargetInfo, this._battleLogData, _REDUCE_LIFE_COEFFICIENT, 0u, delegate(LogicCommandResultInfo result)
			{
				// Only the first result data entry is read, so the total change must be reported
				// there as a ChangeLifeCommandResultData.
				int num = ((ChangeLifeCommandResultData)result.LogicResultDataQueue.FirstOrDefault<LogicResultDataBase>()).TotalChangeLifeValue;
				int num2 = this._subSkill.argList[1];
				if (num2 != 0)
				{
					// argList[1] divides the total, rounding up, and 0 skips the division: a total
					// of 7 with a divisor of 2 gives ceil(3.5) = 4.
					num = (int)Math.Ceiling((double)num / (double)num2);
				}
				// The ability is granted only when the value is positive.
				if (num > 0)
				{
					// Targets are fetched again inside the callback, so they reflect the field
					// after the life change.
					List<ILifeModel> list = helper.GetMultiLifeModelWithoutTerrain();
					list.ForEach(delegate(ILifeModel targetLifeModel)
					{
						// Every unit selected by argList[0] must be a UserCard, because the
						// ability is added to the card.
						MANA_ASSERT.Assert(targetLifeModel is UserCard, ErrorCode.INVALID_PARAMETERS, "Argで指定されるターゲットはUserCardである必要あります", new object[0]);
						UserCard userCard = (UserCard)targetLifeModel;
						ChangeParameterAbilityInfo info = new ChangeParameterAbilityInfo(this._commandSource.userId, this._subSkill, userCard, this._commandSource, num, num);
						ChangeParameterAbility ability = new ChangeParameterAbility(info, false);
						userCard.AddAbility(ability);
					});
				}
				return null;
			});
			queue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
			SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(this._commandSource, this._battleInfo, this._subSkill, new TargetValueSet(this._subSkillTargetInfo, this._subSkill.skillType, 0, 0, 0, false, false), null, 0u, this._battleLogData);
			return new LogicCommandResultInfo(logicResultData, queue, false);
		}
	}
}
