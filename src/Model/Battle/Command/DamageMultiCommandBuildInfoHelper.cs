/*
 * Collects the damage for targets one at a time, then turns the collection into a
 * DamageMultiCommandBuildInfo. Add sorts each target into a guardian list keyed by user id or a
 * unit list keyed by controller user id and field index. Build must come last. It registers every
 * collected target on the BattleTargetInfo given to the constructor and passes both lists in a new
 * TargetValueSet.
 */
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// ダメージを与えるターゲットへのダメージ量などの情報を蓄積します、
	/// DamageMultiCommandBuildInfoへ変換します..
	/// </summary>
	public class DamageMultiCommandBuildInfoHelper
	{
		private List<TargetValue> _guardianTargetValueList;
		private List<TargetValue> _unitTargetValueList;

		private CommandSource _commandSource;
		private BattleInfo _battleInfo;
		private BattleTargetInfo _battleTargetInfo;
		private BattleLogData _battleLogData;

		public DamageMultiCommandBuildInfoHelper(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData parentBattleLogData)
		{
			_commandSource = commandSource;
			_battleInfo = battleInfo;
			_battleTargetInfo = battleTargetInfo;
			_battleLogData = parentBattleLogData;

			_guardianTargetValueList = new List<TargetValue>();
			_unitTargetValueList = new List<TargetValue>();
		}

		/// <summary>
		/// Any ILifeModel that is not a BattleUser is cast to UserCard, so any other type throws
		/// InvalidCastException.
		/// </summary>
		public void Add(ILifeModel lifeModel, uint damageValue)
		{
			if (lifeModel is BattleUser)
			{
				this.Add((BattleUser)lifeModel, damageValue);
			}
			else
			{
				this.Add((UserCard)lifeModel, damageValue);
			}
		}

		public void Add(BattleUser battleUser, uint damageValue)
		{
			// The uint damage is stored as int in the TargetValue.
			_guardianTargetValueList.Add(new TargetValue(battleUser.UserId, (int)damageValue));
		}

		public void Add(UserCard userCard, uint damageValue)
		{
			_unitTargetValueList.Add(new TargetValue(userCard.ControllerUserId, (int)damageValue, fieldIndex: userCard.FieldIndex));
		}

		/// <summary>
		/// Changes the shared BattleTargetInfo, so the new command's targets match the collected
		/// entries. A second call adds every entry to it again.
		/// </summary>
		public DamageMultiCommandBuildInfo Build()
		{
			_guardianTargetValueList.ForEach(guardianTargetValue => {
				_battleTargetInfo.AddTargetUserId(guardianTargetValue.userId);
			});

			_unitTargetValueList.ForEach(unitTargetValue => {
				_battleTargetInfo.AddTargetFieldIndex(unitTargetValue.userId, unitTargetValue.fieldIndex);
			});

			return new DamageMultiCommandBuildInfo(
				_commandSource,
				_battleInfo,
				_battleTargetInfo,
				_battleLogData,
				new TargetValueSet(
					_battleTargetInfo,
					SkillType.Undef,
					_guardianTargetValueList,
					_unitTargetValueList));
		}
	}
}
