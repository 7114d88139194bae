
/*
 * Destroys the targeted creatures, marks their battle-log entries as dead, and then gives the
 * source card a change-parameter ability. The ability's power and life gains are the per-unit
 * arguments multiplied by the number of targeted field indices. _AddBattleLogTarget records a unit
 * target for each targeted creature, and the destroy step then edits those records.
 */
using Mana.Repository;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Card;
using Mana.Model.Card.Ability;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 「Ｘ破壊 自分のステータスＡ／Ｂ上昇」を行うスキルのコマンドです.
	/// </summary>
	public class ChangeOwnParameterByDestroyedUnitNumSkillCommand : SubSkillLogicCommandBase
    {
		private static readonly int _ADD_POWER_INDEX = 0;
		private static readonly int _ADD_LIFE_INDEX = 1;
		
		public ChangeOwnParameterByDestroyedUnitNumSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
		{
		}
		
		protected override LogicCommandResultInfo _Execute()
		{
			_logicCommandAPI.DestroyCreature(_subSkillTargetInfo);

			// 処理対象外のTerrainUserCardを除外する
			_battleLogTargetList.RemoveAll(target => target is TerrainTarget);
			
			// この時点で死亡確定なので、破壊後のHP/POWを0で書き換える
			_battleLogTargetList.ForEach(target =>
			{
				target.UpdateResult(BattleLog.ValueType.None, 0, ResultType.Dead);
			});

			// The result is tagged with DestroyCreatureSkill instead of the sub-skill's own type.
			var logicResultData = new SubSkillLogicResultData(_commandSource, _battleInfo, _subSkill, new TargetValueSet(_subSkillTargetInfo, SkillType.DestroyCreatureSkill), null, 0, _battleLogData);
			
			_ChangeOwnParameter();
			
			return new LogicCommandResultInfo(logicResultData);
		}
		
		private void _ChangeOwnParameter()
		{
			// The multiplier is the number of targeted field indices, not a count of cards
			// confirmed destroyed. For example, with 2 targets and arguments 1 and 2, the gain is
			// +2 power and +4 life.
			var numOfTargets = _subSkillTargetInfo.GetTargetFieldIndexNum();
			var addPowerValue = _subSkill.argList[_ADD_POWER_INDEX] * numOfTargets;
			var addLifeValue = _subSkill.argList[_ADD_LIFE_INDEX] * numOfTargets;

			// The ability is attached to the card that issued the command, not to any destroyed
			// target.
			var changeTargetUserCard = _commandSource.userCard;

			var selfParameterAbilityInfo = new ChangeParameterAbilityInfo(
				_callerUserId,
				_subSkill,
				changeTargetUserCard,
				_commandSource,
				addPowerValue,
				addLifeValue);

			var selfParamertyAbility = new ChangeParameterAbility(selfParameterAbilityInfo);
				
			changeTargetUserCard.AddAbility(selfParamertyAbility);
		}
		
		protected override void _AddBattleLogTarget()
		{
			// With no battle log data there is nothing to record, so the method returns and the
			// target list stays empty.
			if (_battleLogData == null)
			{
				return;
			}

			var iter = new BattleTargetInfoIterator(_battleInfo);
			iter.ForEachCreatureUserCard(_subSkillTargetInfo, (userCard) =>
			{
				// Ownership is decided by the card's controller, not by the side of the field it
				// sits on.
				var ownerType = _battleInfo.IsSelfUser(userCard.ControllerUserId) ? OwnerType.Self : OwnerType.Opponent;
				var target = new UnitTarget(ownerType, userCard);
				_battleLogData.AddBattleLogTarget(target);
				_battleLogTargetList.Add(target);
			});
		}
	}
}
