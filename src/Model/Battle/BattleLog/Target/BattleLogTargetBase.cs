using System;
using Mana.Model.Battle.BattleLog;

namespace Mana.Model.Battle.BattleLog.Target
{
	public class BattleLogTargetBase
	{
		public BattleLogTargetBase(OwnerType ownerType, int value = 0, global::Mana.Model.Battle.BattleLog.ValueType valueType = global::Mana.Model.Battle.BattleLog.ValueType.None, global::Mana.Model.Battle.BattleLog.ResultType resultType = global::Mana.Model.Battle.BattleLog.ResultType.None)
		{
			OwnerType = ownerType;
			Value = value;
			ValueType = valueType;
			ResultType = resultType;
		}

		public OwnerType OwnerType { get; protected set; }

		public int Value { get; protected set; }

		public global::Mana.Model.Battle.BattleLog.ValueType ValueType { get; protected set; }

		public global::Mana.Model.Battle.BattleLog.ResultType ResultType { get; protected set; }

		public virtual void UpdateResult(global::Mana.Model.Battle.BattleLog.ValueType valueType, int value, global::Mana.Model.Battle.BattleLog.ResultType resultType)
		{
			Value = value;
			ValueType = valueType;
			ResultType = resultType;
		}

		public virtual bool IsSameLogTarget(BattleLogTargetBase target)
		{
			// Default identity is reference equality; subclasses override this to match by their
			// own keys.
			return target == this;
		}

		public virtual void Merge(BattleLogTargetBase otherTarget)
		{
			// Converts the current result to a signed net amount where damage is positive and heal
			// is negative; any other value type counts as zero.
			int value = ((ValueType == global::Mana.Model.Battle.BattleLog.ValueType.Damage) ? Value : ((ValueType == global::Mana.Model.Battle.BattleLog.ValueType.Heal) ? (-1 * Value) : 0));
			if (otherTarget.ValueType == global::Mana.Model.Battle.BattleLog.ValueType.Damage)
			{
				// The other target's Value is added or subtracted according to its own ValueType.
				// If the other target is neither damage nor heal, its value is ignored.
				value += otherTarget.Value;
			}
			else if (otherTarget.ValueType == global::Mana.Model.Battle.BattleLog.ValueType.Heal)
			{
				value -= otherTarget.Value;
			}
			// Example: damage 5 merged with damage 3 gives 8 damage; heal 5 merged with heal 3
			// gives -8, stored as heal 8. A net of zero becomes ValueType None with Value 0.
			global::Mana.Model.Battle.BattleLog.ValueType valueType = ((value > 0) ? global::Mana.Model.Battle.BattleLog.ValueType.Damage : ((value < 0) ? global::Mana.Model.Battle.BattleLog.ValueType.Heal : global::Mana.Model.Battle.BattleLog.ValueType.None));
			int value2 = Math.Abs(value);
			// The merged result always takes the other target's ResultType, so the later entry
			// decides the outcome shown.
			ResultType resultType = otherTarget.ResultType;
			UpdateResult(valueType, value2, resultType);
		}

		public override string ToString()
		{
			return $"[BattleLogTargetBase OwnerType={OwnerType}, Value={Value}, ValueType={ValueType}, ResultType={ResultType}]";
		}
	}
}
