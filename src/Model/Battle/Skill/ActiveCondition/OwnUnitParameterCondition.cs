/*
 * Compares one parameter of the ability owner's card (current power, current life or cost) against
 * a fixed value. The constructor reads reference type, check value and check type from argument
 * positions 0 to 2. SatisfiesCondition fetches the chosen parameter through
 * _GetTargetParameterValue on every check and applies the comparison.
 */
using System.Collections.Generic;
using static Mana.Model.Config;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.ActiveCondition
{
    /// <summary>
    /// 能力を所持するカードのパラメータを比較して，
    /// その能力の発動有無を判定することが可能な能力で使用する。
    /// ・このカードのAPが3以上なら能力を発動する
    /// </summary>
    public class OwnUnitParameterCondition : ActiveConditionBase
    {
        // 条件引数内のパラメータ指定インデックスマップ
        private enum _conditionArgIndexMap
        {
            ReferenceType = 0,
            CheckValue = 1,
            CheckType = 2
        }

        // 参照対象を指定する列挙体
        public enum ReferenceType
        {
            /// <summary>
            /// These values start at 1, unlike the 0-based maps in the other condition classes, so
            /// argument 0 is not a defined reference type.
            /// </summary>
            ATK = 1,
            HP = 2,
            COST = 3,
        }

        // 確認対象を指定する列挙体
        public enum CheckType
        {
            /// <summary>
            /// Also 1-based: 1 is greater than or equal, 2 is less than or equal, 3 is equal.
            /// </summary>
            GreaterThanOrEqual = 1,
            LessThanOrEqual = 2,
            Equal = 3,
        }
        
        private readonly ReferenceType _referenceType;
        private readonly int _checkValue;
        private readonly CheckType _checkType;

        private readonly UserCard _abilityOwnerUserCard;

        public OwnUnitParameterCondition(UserCard abilityOwnerUserCard, List<int> conditionArgList)
            : base(conditionArgList)
        {
            _abilityOwnerUserCard = abilityOwnerUserCard;
            _referenceType = (ReferenceType) System.Enum.ToObject(typeof(ReferenceType), conditionArgList[(int) _conditionArgIndexMap.ReferenceType]);
            _checkValue = conditionArgList[(int) _conditionArgIndexMap.CheckValue];
            // An undefined check type reaches the default branch of SatisfiesCondition, which
            // returns false.
            _checkType = (CheckType) System.Enum.ToObject(typeof(CheckType), conditionArgList[(int) _conditionArgIndexMap.CheckType]);
        }

        public override bool SatisfiesCondition()
        {
            // Example: arguments [1, 3, 1] mean ATK greater than or equal to 3. A current power of
            // 4 returns true and 2 returns false.
            int targetParameterValue = _GetTargetParameterValue();

            switch (_checkType)
                {
                    case CheckType.Equal:
                        return targetParameterValue == _checkValue ? true : false;
                    case CheckType.GreaterThanOrEqual:
                        return targetParameterValue >= _checkValue ? true : false;
                    case CheckType.LessThanOrEqual:
                        return targetParameterValue <= _checkValue ? true : false;
                    default:
                        return false;
                }
        }

        /// <summary>
        /// 条件判定の目標値を取得
        /// </summary>
        /// <returns>目標値</returns>
        private int _GetTargetParameterValue()
        {
            int targetParameterValue = 0;
            switch (_referenceType)
            {
                case ReferenceType.ATK:
                    // ATK and HP read the card's current values at check time. COST reads Cost
                    // from the card info.
                    targetParameterValue = (int) _abilityOwnerUserCard.GetCurrentPower();
                    break;

                case ReferenceType.HP:
                    targetParameterValue = (int) _abilityOwnerUserCard.GetCurrentLife();
                    break;
                
                case ReferenceType.COST:
                    targetParameterValue = (int)_abilityOwnerUserCard.CardInfo.Cost;
                    break;

                default:
                    // On this path targetParameterValue keeps its initial 0.
                    MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "ReferenceTypeに存在しないReferenceTypeを指定しています。");
                    break;
            }

            return targetParameterValue;
        }
    }
}
