/*
 * Holds the damage for each target of a command that hits several targets at once, kept as a
 * TargetValueSet. Two convenience constructors compute that set from the targets and chain to the
 * constructor that takes a ready set. One of them applies one fixed amount to guardians and one to
 * units, and the other calls a delegate for each target. GetDamageValue later reads one target's
 * amount back, keyed by user id for a guardian and by controller user id plus field index for a
 * unit card.
 */
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	public partial class DamageMultiCommandBuildInfo : CommandBuildInfo
	{
		/// <summary>
		/// Wraps the fixed amounts in delegates that ignore their argument. For example,
		/// guardianDamage 3 and unitDamage 2 give 3 to each BattleUser target and 2 to each
		/// UserCard target.
		/// </summary>
		public DamageMultiCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData parentBattleLogData, uint guardianDamage, uint unitDamage)
			: this(commandSource, battleInfo, battleTargetInfo, parentBattleLogData, _GenerateTargetDamageSet(battleInfo, battleTargetInfo, guardianBattleUser => (int)guardianDamage, cardUser => (int)unitDamage))
		{
		}

		/// <summary>
		/// Passing null for a delegate leaves that kind of target out of the set, so it gets no
		/// entry.
		/// </summary>
		public DamageMultiCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData parentBattleLogData, GuardianDamageLogic guardianDamageLogic = null, UnitDamageLogic unitDamageLogic = null)
			: this(commandSource, battleInfo, battleTargetInfo, parentBattleLogData, _GenerateTargetDamageSet(battleInfo, battleTargetInfo, guardianDamageLogic, unitDamageLogic))
		{
		}

		/// <summary>
		/// value1 of each entry is the damage for that target.
		/// </summary>
		private TargetValueSet _targetDamageSet { get; set; }

		/// <summary>
		/// The damage of each target given as a value set (value1 of each target's entry).
		/// </summary>
		public DamageMultiCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData parentBattleLogData, TargetValueSet targetDamageSet)
			: base(commandSource, CommandType.DamageMulti.ToString(), battleInfo, battleTargetInfo, 0, parentBattleLogData)
		{
			_targetDamageSet = targetDamageSet;
		}

		/// <summary>
		/// Any ILifeModel that is neither a BattleUser nor a UserCard gets 0. The stored int is
		/// cast to uint on return.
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

		public delegate int GuardianDamageLogic(BattleUser battleUser);

		public delegate int UnitDamageLogic(UserCard userCard);

		/// <summary>
		/// Asks BattleTargetInfoHelper for the target life models and builds one guardian list and
		/// one unit list. The lists are wrapped with SkillType.Undef.
		/// </summary>
		private static TargetValueSet _GenerateTargetDamageSet(BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, GuardianDamageLogic guardianDamageLogic = null, UnitDamageLogic unitDamageLogic = null)
		{
			var guardianTargetValueList = new List<TargetValue>();
			var unitTargetValueList = new List<TargetValue>();
			var battleTargetHelper = new BattleTargetInfoHelper(battleInfo, battleTargetInfo);
			var targetLifeModels = battleTargetHelper.GetMultiLifeModelWithoutTerrain();

			targetLifeModels.ForEach(lifeModel =>
			{
				// Guardian targets are checked first, and a BattleUser whose delegate is null is
				// skipped rather than tried as a unit.
				if (guardianDamageLogic != null && lifeModel is BattleUser)
				{
					var battleUser = (BattleUser)lifeModel;
					guardianTargetValueList
						.Add(new TargetValue(battleUser.UserId, guardianDamageLogic(battleUser)));
				}
				else if (unitDamageLogic != null && lifeModel is UserCard)
				{
					var userCard = (UserCard)lifeModel;
					var controllerUserId = userCard.ControllerUserId;
					var fieldIndex = userCard.FieldIndex;

					unitTargetValueList
						.Add(new TargetValue(controllerUserId, unitDamageLogic(userCard), fieldIndex: fieldIndex));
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
