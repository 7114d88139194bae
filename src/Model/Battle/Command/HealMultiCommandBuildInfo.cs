/*
 * Holds the heal amount for each of several targets in a TargetValueSet, along with a TriggerHeal
 * flag. Two convenience constructors compute the set from the targets: one uses a fixed guardian
 * amount and a fixed unit amount, the other calls a delegate for each target. Both chain to the
 * constructor that takes a ready set. GetHealValue reads a target's amount back, by user id for a
 * guardian and by controller user id plus field index for a unit card.
 */
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	public partial class HealMultiCommandBuildInfo : CommandBuildInfo
	{
		/// <summary>
		/// The chained constructor sets TriggerHeal to true first and this body then overwrites it.
		/// Passing false, for example, leaves TriggerHeal false.
		/// </summary>
		public HealMultiCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData parentBattleLogData, uint guardianHeal, uint unitHeal, bool targetTriggerHeal = true)
			: this(commandSource, battleInfo, battleTargetInfo, parentBattleLogData, _GenerateTargetHealSet(battleInfo, battleTargetInfo, guardianBattleUser => (int)guardianHeal, cardUser => (int)unitHeal))
		{
			TriggerHeal = targetTriggerHeal;
		}

		/// <summary>
		/// A null delegate gives that kind of target no entry. TriggerHeal is set after the chained
		/// constructor, the same way as in the fixed-amount constructor.
		/// </summary>
		public HealMultiCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData parentBattleLogData, GuardianHealLogic guardianHealLogic = null, UnitHealLogic unitHealLogic = null, bool targetTriggerHeal = true)
			: this(commandSource, battleInfo, battleTargetInfo, parentBattleLogData, _GenerateTargetHealSet(battleInfo, battleTargetInfo, guardianHealLogic, unitHealLogic))
		{
			TriggerHeal = targetTriggerHeal;
		}

		/// <summary>
		/// value1 of each entry is the heal for that target.
		/// </summary>
		private TargetValueSet _TargetHealSet { get; set; }

		/// <summary>
		/// The heal of each target given as a value set (value1 of each target's entry).
		/// </summary>
		public HealMultiCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData parentBattleLogData, TargetValueSet targetHealSet)
			: base(commandSource, CommandType.HealMulti.ToString(), battleInfo, battleTargetInfo, 0, parentBattleLogData)
		{
			_TargetHealSet = targetHealSet;
			// Building from a ready set always starts with TriggerHeal true. The public setter can
			// change it afterwards.
			TriggerHeal = true;
		}

		public bool TriggerHeal { get; set; }

		/// <summary>
		/// Returns 0 for a type other than BattleUser or UserCard. The stored int is cast to uint.
		/// </summary>
		public uint GetHealValue(ILifeModel lifeModel)
		{
			var heal = 0;

			if (lifeModel is BattleUser)
			{
				var battleUser = lifeModel as BattleUser;
				heal = _TargetHealSet.GetGuardianTargetValue(battleUser.UserId).value1;
			}
			else if (lifeModel is UserCard)
			{
				var userCard = lifeModel as UserCard;
				heal = _TargetHealSet.GetUnitTargetValue(userCard.ControllerUserId, userCard.FieldIndex).value1;
			}

			return (uint)heal;
		}

		public delegate int GuardianHealLogic(BattleUser battleUser);

		public delegate int UnitHealLogic(UserCard userCard);

		/// <summary>
		/// Builds guardian and unit lists from the helper's life models and wraps them with
		/// SkillType.Undef.
		/// </summary>
		private static TargetValueSet _GenerateTargetHealSet(BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, GuardianHealLogic guardianHealLogic = null, UnitHealLogic unitHealLogic = null)
		{
			var guardianTargetValueList = new List<TargetValue>();
			var unitTargetValueList = new List<TargetValue>();
			var battleTargetHelper = new BattleTargetInfoHelper(battleInfo, battleTargetInfo);
			var targetLifeModels = battleTargetHelper.GetMultiLifeModelWithoutTerrain();

			targetLifeModels.ForEach(lifeModel =>
			{
				// A BattleUser whose delegate is null is skipped, not sent to the unit branch.
				if (guardianHealLogic != null && lifeModel is BattleUser)
				{
					var battleUser = (BattleUser)lifeModel;
					guardianTargetValueList
						.Add(new TargetValue(battleUser.UserId, guardianHealLogic(battleUser)));
				}
				else if (unitHealLogic != null && lifeModel is UserCard)
				{
					var userCard = (UserCard)lifeModel;
					var controllerUserId = userCard.ControllerUserId;
					var fieldIndex = userCard.FieldIndex;

					unitTargetValueList
						.Add(new TargetValue(controllerUserId, unitHealLogic(userCard), fieldIndex: fieldIndex));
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
