/*
 * Holds a parameter, a comparison and a value, all read from ints, and tests a card in two steps.
 * GetReferenceValue picks the card's cost, power or toughness, and Compare tests that number
 * against compareValue.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Compares one parameter of a card (cost, power or life) with a value; skills use it to
    /// pick the cards they add, deploy or remove.
    /// </summary>
    public class CompareReferenceCondition
    {
        public enum ReferenceType
        {
            COST = 0,
            ATK = 1,
            HP = 2,
        }

        public enum CompareType
        {
            GreaterThanOrEqual = 0,
            LessThanOrEqual = 1,
            Equal = 2,
        }

        public readonly ReferenceType referenceType;
        public readonly CompareType compareType;
        public readonly int compareValue;

        /// <summary>
        /// The arguments come in the order reference, value, comparison, which differs from the
        /// field order, and the ints are cast to the enums without a check.
        /// </summary>
        public CompareReferenceCondition(int referenceType, int compareValue, int compareType)
        {
            this.referenceType = (ReferenceType)referenceType;
            this.compareType = (CompareType)compareType;
            this.compareValue = compareValue;
        }

        public bool SatisfiesCondition(CardInfo cardInfo)
        {
            return Compare((int)GetReferenceValue(cardInfo));
        }

        public uint GetReferenceValue(CardInfo cardInfo)
        {
            // Any reference value other than ATK and HP, COST included, reads the cost.
            switch (referenceType)
            {
                case ReferenceType.ATK:
                    return cardInfo.Power;
                case ReferenceType.HP:
                    return cardInfo.Toughness;
                default:
                    return cardInfo.Cost;
            }
        }

        public bool Compare(int value)
        {
            // Any other compare value falls back to >=. Example: ATK, LessThanOrEqual and 3 pass a
            // card with power 2 and fail one with power 4.
            switch (compareType)
            {
                case CompareType.LessThanOrEqual:
                    return value <= compareValue;
                case CompareType.Equal:
                    return value == compareValue;
                default:
                    return value >= compareValue;
            }
        }
    }
}
