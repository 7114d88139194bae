/*
 * Holds per-target damage for a command that hits several targets and heals the targets in
 * HealTargetInfo with the damage it deals. Two convenience constructors compute a TargetValueSet
 * from the damage targets. One applies one fixed amount to guardians and one to units, the other
 * calls a delegate for each target, and both chain to the constructor that takes a ready set.
 * GetDamageValue reads an amount back for one target. It looks a guardian up by user id and a unit
 * card by controller user id plus field index.
 */
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	public partial class DrainMultiCommandBuildInfo : CommandBuildInfo
	{
		/// <summary>
		/// Wraps the fixed amounts in delegates. For example, guardianDrain 4 and unitDrain 1 give
		/// 4 to each BattleUser target and 1 to each UserCard target.
		/// </summary>
		public DrainMultiCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleTargetInfo healTargetInfo, BattleLogData parentBattleLogData, uint guardianDrain, uint unitDrain)
			: this(commandSource, battleInfo, battleTargetInfo, healTargetInfo, parentBattleLogData, _GenerateTargetDrainSet(battleInfo, battleTargetInfo, guardianBattleUser => (int)guardianDrain, cardUser => (int)unitDrain))
		{
		}

		/// <summary>
		/// A null delegate leaves that kind of target out of the set.
		/// </summary>
		public DrainMultiCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleTargetInfo healTargetInfo, BattleLogData parentBattleLogData, GuardianDrainLogic guardianDrainLogic = null, UnitDrainLogic unitDrainLogic = null)
			: this(commandSource, battleInfo, battleTargetInfo, healTargetInfo, parentBattleLogData, _GenerateTargetDrainSet(battleInfo, battleTargetInfo, guardianDrainLogic, unitDrainLogic))
		{
		}

		/// <summary>
		/// Targets that receive the healing. This is kept apart from BattleTargetInfo, which holds
		/// the targets that take damage.
		/// </summary>
		public BattleTargetInfo HealTargetInfo { get; protected set; }

		/// <summary>
		/// value1 of each entry is the amount drained from that target.
		/// </summary>
		private TargetValueSet _targetDamageSet { get; set; }

		/// <summary>
		/// The damage of each target given as a value set; the damage dealt heals healTargetInfo.
		/// </summary>
		public DrainMultiCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleTargetInfo healTargetInfo, BattleLogData parentBattleLogData, TargetValueSet targetDamageSet)
			: base(commandSource, CommandType.DrainMulti.ToString(), battleInfo, battleTargetInfo, 0, parentBattleLogData)
		{
			HealTargetInfo = healTargetInfo;
			_targetDamageSet = targetDamageSet;
		}

		/// <summary>
		/// A type other than BattleUser or UserCard returns 0. The int value is cast to uint.
		/// </summary>
		public uint GetDamageValue(ILifeModel lifeModel)
		{
			var damage = 0;

			if (lifeModel is BattleUser)
			{
				var battleUser = lifeModel as BattleUser;
				damage = _targetDamageSet.GetGuardianTargetValue(battleUser.UserId).value1;
			}
			else if (lifeModel is UserCard)
			{
				var userCard = lifeModel as UserCard;
				damage = _targetDamageSet.GetUnitTargetValue(userCard.ControllerUserId, userCard.FieldIndex).value1;
			}

			return (uint)damage;
		}

		public delegate int GuardianDrainLogic(BattleUser battleUser);

		public delegate int UnitDrainLogic(UserCard userCard);

		/// <summary>
		/// Only the damage side uses the helper's life models. HealTargetInfo plays no part in
		/// building the set.
		/// </summary>
		private static TargetValueSet _GenerateTargetDrainSet(BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, GuardianDrainLogic guardianDrainLogic = null, UnitDrainLogic unitDrainLogic = null)
		{
			var guardianTargetValueList = new List<TargetValue>();
			var unitTargetValueList = new List<TargetValue>();
			var battleTargetHelper = new BattleTargetInfoHelper(battleInfo, battleTargetInfo);
			var targetLifeModels = battleTargetHelper.GetMultiLifeModelWithoutTerrain();

			targetLifeModels.ForEach(lifeModel =>
			{
				// A BattleUser whose guardian delegate is null gets no entry and is not passed on
				// to the unit branch.
				if (guardianDrainLogic != null && lifeModel is BattleUser)
				{
					var battleUser = (BattleUser)lifeModel;
					var guardianDrainValue = guardianDrainLogic(battleUser);
					guardianTargetValueList
						.Add(new TargetValue(battleUser.UserId, guardianDrainValue));
				}
				else if (unitDrainLogic != null && lifeModel is UserCard)
				{
					var userCard = (UserCard)lifeModel;
					var controllerUserId = userCard.ControllerUserId;
					var fieldIndex = userCard.FieldIndex;
					var unitDrainValue = unitDrainLogic(userCard);

					unitTargetValueList
						.Add(new TargetValue(controllerUserId, unitDrainValue, fieldIndex:fieldIndex));
				}
			});

			return new TargetValueSet(
				battleTargetInfo,
				SkillType.Undef,
				guardianTargetValueList,
				unitTargetValueList);
		}
	}
}
