/*
 * Identifies a player's guardian as the target of a battle log entry, taking the user's life and
 * maximum life at the moment it is built.
 */
namespace Mana.Model.Battle.BattleLog.Target
{
	public class GuardianTarget : BattleLogTargetBase
	{
		public GuardianTarget(OwnerType ownerType, BattleUser battleUser)
			: base(ownerType)
		{
			UserId = battleUser.UserId;
			CharacterId = battleUser.CharacterId;
			Life = battleUser.GetCurrentLife();
			MaxLife = battleUser.CurrentMaxLife;
		}

		public uint UserId { get; private set; }

		public uint CharacterId { get; private set; }

		public uint Life { get; private set; }

		public int MaxLife { get; private set; }

		/// <summary>
		/// Two guardian targets match when their UserId is equal, whatever their life values. Any
		/// other kind of target falls back to the base reference check.
		/// </summary>
		public override bool IsSameLogTarget(BattleLogTargetBase target)
		{
			if (target is GuardianTarget)
			{
				GuardianTarget guardianTarget = (GuardianTarget)target;
				return guardianTarget.UserId == UserId;
			}
			return base.IsSameLogTarget(target);
		}

		public override string ToString()
		{
			return $"[GuardianTarget OwnerType={base.OwnerType}, Value={base.Value}, ValueType={base.ValueType}, ResultType={base.ResultType}, UserId={UserId}, CharacterId={CharacterId}, Life={Life}, MaxLife={MaxLife}]";
		}
	}
}
