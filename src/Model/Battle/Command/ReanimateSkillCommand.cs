/*
 * Brings creatures back from a graveyard onto the field. It reads whose graveyard to use and a
 * cost filter from the arguments, then draws one random candidate card per target cell. The chosen
 * cards go to a queued multi-deploy command. When the graveyard is empty or no candidates survive
 * the filter, the queue stays empty, but a result is still returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Library;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;
using Mana.Model.Battle.Skill;
namespace Mana.Model.Battle.Command
{
	public class ReanimateSkillCommand : SubSkillLogicCommandBase
	{
		/// <summary>
		/// Values of argList[0]; they start at 1, so 0 is not a defined value and fails the
		/// assertion in _Execute.
		/// </summary>
		public enum TargetGraveUserTypeMap
		{

			Self = 1,
			Opponent = 2
		}

		/// <summary>
		/// Values of argList[1]: every graveyard creature, only those tied for the highest cost, or
		/// only those tied for the lowest cost.
		/// </summary>
		public enum ScopeTypeMap
		{

			ALL,
			COST_MAX,
			COST_MIN
		}

		/// <summary>
		/// Positions in argList: 0 selects the graveyard owner and 1 the scope.
		/// </summary>
		private enum _SkillCommandMap
		{

			TargetGraveUserType,
			ScopeType
		}

		/// <summary>
		/// Set from the arguments at the start of each _Execute call and read only inside it.
		/// </summary>
		private ReanimateSkillCommand.TargetGraveUserTypeMap _targetGraveUserType;

		private ReanimateSkillCommand.ScopeTypeMap _scopeType;

		public ReanimateSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			this._targetGraveUserType = (ReanimateSkillCommand.TargetGraveUserTypeMap)Enum.ToObject(typeof(ReanimateSkillCommand.TargetGraveUserTypeMap), this._subSkill.argList[0]);
			this._scopeType = (ReanimateSkillCommand.ScopeTypeMap)Enum.ToObject(typeof(ReanimateSkillCommand.ScopeTypeMap), this._subSkill.argList[1]);
			MANA_ASSERT.Assert(Enum.IsDefined(typeof(ReanimateSkillCommand.TargetGraveUserTypeMap), this._targetGraveUserType), Config.ErrorCode.INVALID_PARAMETERS, "Not implemented TargetGraveUserType:" + this._targetGraveUserType.ToString(), new object[0]);
			BattleUser battleUser = null;
			switch (this._targetGraveUserType)
			{
			case ReanimateSkillCommand.TargetGraveUserTypeMap.Self:
				battleUser = this._battleInfo.GetUserByUserId(this._commandSource.userId);
				break;
			case ReanimateSkillCommand.TargetGraveUserTypeMap.Opponent:
				battleUser = this._battleInfo.GetOpponentBattleUserOf(this._commandSource.userId);
				break;
			default:
				MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "Not implemented TargetGraveUserType:" + this._targetGraveUserType.ToString());
				break;
			}
			List<CardInfo> list = null;
			switch (this._scopeType)
			{
			case ReanimateSkillCommand.ScopeTypeMap.ALL:
				// ALL uses the graveyard list itself, which is only read from here.
				list = battleUser.CreatureCardInfoListInGrave;
				break;
			case ReanimateSkillCommand.ScopeTypeMap.COST_MAX:
				// For an empty graveyard the list stays null, and the guard further down then
				// skips deployment.
				if (battleUser.CreatureCardInfoListInGrave.Count > 0)
				{
					// Every card tied for the extreme is kept: costs 2, 5 and 5 give both 5-cost
					// cards under COST_MAX, and only the 2-cost card under COST_MIN.
					uint maxCost = battleUser.CreatureCardInfoListInGrave.Max((CardInfo card) => card.Cost);
					list = battleUser.CreatureCardInfoListInGrave.Where((CardInfo card) => card.Cost.Equals(maxCost)).ToList<CardInfo>();
				}
				break;
			case ReanimateSkillCommand.ScopeTypeMap.COST_MIN:
				if (battleUser.CreatureCardInfoListInGrave.Count > 0)
				{
					uint minCost = battleUser.CreatureCardInfoListInGrave.Min((CardInfo card) => card.Cost);
					list = battleUser.CreatureCardInfoListInGrave.Where((CardInfo card) => card.Cost.Equals(minCost)).ToList<CardInfo>();
				}
				break;
			default:
				MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "Not implemented ScopeTypeMap:" + this._scopeType.ToString());
				break;
			}
			Queue<ILogicCommand> queue = new Queue<ILogicCommand>();
			if (battleUser != null && list != null && list.Count > 0)
			{
				BattleTargetInfoHelper battleTargetInfoHelper = new BattleTargetInfoHelper(this._battleInfo, this._subSkillTargetInfo);
				uint targetCellNum = battleTargetInfoHelper.GetTargetCellNum();
				List<CardInfo> list2 = new List<CardInfo>();
				// Each target cell draws independently with replacement, so 3 cells and 2
				// candidates produce 3 picks, and the same card can appear more than once.
				for (uint num = 0u; num < targetCellNum; num += 1u)
				{
					int index = this._battleInfo.InternalRandom.Next(0, list.Count);
					CardInfo item = list[index];
					list2.Add(item);
				}
				DeployMultiCommandBuildInfo commandBuildInfo = new DeployMultiCommandBuildInfo(this._commandSource, this._battleInfo, this._subSkillTargetInfo, null, this._battleLogData, list2, false, null);
				queue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));
			}
			SubSkillLogicResultData logicResultData = new SubSkillLogicResultData(this._commandSource, this._battleInfo, this._subSkill, new TargetValueSet(this._subSkillTargetInfo, this._subSkill.skillType, 0, 0, 0, false, false), null, 0u, this._battleLogData);
			return new LogicCommandResultInfo(logicResultData, queue, false);
		}
	}
}
