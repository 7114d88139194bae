/*
 * Base for the cause of a battle log entry. It holds the log type, the owner, and a net value with
 * its kind and result. Merge folds a target's effect into this entry by recomputing those three
 * through UpdateResult.
 */
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Card;

namespace Mana.Model.Battle.BattleLog.Source
{
    public abstract class BattleLogSourceBase
    {
        public LogType LogType { get; protected set; }

        public OwnerType OwnerType { get; protected set; }

        public int Value { get; protected set; }

        public ValueType ValueType { get; protected set; }

        public ResultType ResultType { get; protected set; }

        public BattleLogSourceBase(LogType logType, OwnerType ownerType, int value = 0, ValueType valueType = ValueType.None, ResultType resultType = ResultType.None)
        {
            this.LogType = logType;
            this.OwnerType = ownerType;
            this.Value = value;
            this.ValueType = valueType;
            this.ResultType = resultType;
        }

        public virtual void UpdateResult(ValueType valueType, int value, ResultType resultType)
        {
            this.Value = value;
            this.ValueType = valueType;
            this.ResultType = resultType;
        }

        /// <summary>
        /// Damage counts as positive and heal as negative, and the result is their signed sum. For
        /// example, a stored damage of 3 merged with a heal of 5 gives -2, stored as Heal 2. A sum
        /// of zero gives None with value 0.
        /// </summary>
        public virtual void Merge(BattleLogTargetBase otherTarget)
        {
            // ダメージorヒールの値を整数に変換して計算
            var mergeValue = this.ValueType == ValueType.Damage ? Value : this.ValueType == ValueType.Heal ? -1 * Value : 0;
            if (otherTarget.ValueType == ValueType.Damage)
            {
                mergeValue = mergeValue + otherTarget.Value;
            }
            else if (otherTarget.ValueType == ValueType.Heal)
            {
                mergeValue = mergeValue - otherTarget.Value;
            }
            var mergeValueType = mergeValue > 0 ? ValueType.Damage : mergeValue < 0 ? ValueType.Heal : ValueType.None;
            // A unit's attack that hits a guardian keeps the summed value but reports neither
            // damage nor heal as its type.
            if (this is UnitSource && this.LogType == LogType.Attack && otherTarget is GuardianTarget)
            {
                mergeValueType = ValueType.None;
            }

            var mergeAbsoluteValue = System.Math.Abs(mergeValue);
            // The result type always comes from the merged target and replaces the previous one.
            var otherResultType = otherTarget.ResultType;
            this.UpdateResult(mergeValueType, mergeAbsoluteValue, otherResultType);
        }

        public override string ToString()
        {
            return string.Format("[BattleLogSourceBase: LogType={0}, OwnerType={1}, Value={2}, ValueType={3}, ResultType={4}]", LogType, OwnerType, Value, ValueType, ResultType);
        }

    }

}
