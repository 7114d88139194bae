/*
 * Records a unit as a battle log target, with a snapshot of its identity and current stats, so
 * that entries aimed at the same unit can be recognised.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.BattleLog.Target
{
	public class UnitTarget : BattleLogTargetBase
	{
		public UnitTarget(OwnerType ownerType, UserCard userCard)
			: this(ownerType, userCard.SequentialCardId, userCard.CardId, userCard.GetCurrentPower(), userCard.GetCurrentLife(), userCard.GetCurrentMaxLife())
		{
		}

		public UnitTarget(OwnerType ownerType, uint sequentialCardId, uint cardId, uint power, uint life, uint maxLife)
			: base(ownerType)
		{
			SequentialCardId = sequentialCardId;
			CardId = cardId;
			Power = power;
			Life = life;
			MaxLife = maxLife;
		}

		public uint SequentialCardId { get; private set; }

		public uint CardId { get; private set; }

		public uint Power { get; private set; }

		public uint Life { get; private set; }

		public uint MaxLife { get; private set; }

		/// <summary>
		/// A unit target matches only when both SequentialCardId and CardId agree, so units that
		/// share a CardId but have different SequentialCardId values stay distinct. Power, Life and
		/// MaxLife are not compared. A target that is not a unit falls back to reference equality.
		/// </summary>
		public override bool IsSameLogTarget(BattleLogTargetBase target)
		{
			if (target is UnitTarget)
			{
				UnitTarget unitTarget = (UnitTarget)target;
				return unitTarget.SequentialCardId == SequentialCardId && unitTarget.CardId == CardId;
			}
			return base.IsSameLogTarget(target);
		}

		public override string ToString()
		{
			return $"[UnitTarget OwnerType={base.OwnerType}, Value={base.Value}, ValueType={base.ValueType}, ResultType={base.ResultType}, SequentialCardId={SequentialCardId}, CardId={CardId}, Power={Power}, Life={Life}, MaxLife={MaxLife}]";
		}
	}
}
