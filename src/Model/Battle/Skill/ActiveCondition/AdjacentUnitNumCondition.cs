/*
 * Decides whether an ability may activate by counting creature cards on the field indexes next to
 * the ability owner's card and comparing that count with a threshold. The constructor reads three
 * integers from the condition argument list: field type, then threshold, then check type. It also
 * keeps the owner's user ID, the owner's field index and the battle info. SatisfiesCondition calls
 * _CountAdjacentFieldIndexNum on every check, so the count reflects the board when the check runs,
 * not when the condition was built.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Helper;

namespace Mana.Model.Battle.Skill.ActiveCondition
{
    /// <summary>
    /// キーワード能力やパッシブ能力を使用する時の条件クラスの内，隣接するユニットの数に関連するクラス。
    /// 以下の条件を判定することが可能な能力で使用する。
    /// ・自分の陣地で、視線方向の隣接マスにクリーチャーカードが10枚以上置かれていること。
    /// </summary>
    public class AdjacentUnitNumCondition : ActiveConditionBase
    {
        // 対象のフィールドタイプを指定する列挙体
        public enum FieldTypeMap
        {
            /// <summary>
            /// These values match the integer at argument position 0. Both adds the owner's count
            /// and the opponent's count together.
            /// </summary>
            Both = 0,
            Self = 1,
            Opponent = 2,
        }

        // 条件チェック種別を指定する列挙体
        public enum CheckTypeMap
        {
            GreaterThanOrEqual = 0,
            LessThanOrEqual = 1,
            Equal = 2,
        }

        // 条件引数内のパラメータ指定インデックスマップ
        private enum _conditionArgMap
        {
            FieldType = 0,
            AdjacentUnitNum = 1,
            CheckType = 2,
        }
        
        private readonly FieldTypeMap _fieldType;
        private readonly int _adjacentUnitNum;
        private readonly CheckTypeMap _checkType;
        private readonly uint _abilityOwnerUserId;
        private readonly uint _abilityOwnerUserCardFieldIndex;
        private readonly BattleInfo _battleInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="abilityOwnerUserId">能力の所有者のユーザーID</param>
        /// <param name="abilityOwnerUserCardFieldIndex">能力の所有者のユーザーのカードのフィールドインデックス</param>
        /// <param name="battleInfo">バトル情報</param>
        /// <param name="conditionArgList">能力発動条件の条件式を満たしている条件を指定している引数</param>
        public AdjacentUnitNumCondition(uint abilityOwnerUserId, uint abilityOwnerUserCardFieldIndex, BattleInfo battleInfo, List<int> conditionArgList)
            : base(conditionArgList)
        {
            // 情報の保持
            _abilityOwnerUserId = abilityOwnerUserId;
            _abilityOwnerUserCardFieldIndex = abilityOwnerUserCardFieldIndex;
            _battleInfo = battleInfo;

            // Enum.ToObject does not reject undefined integers. An out-of-range field type matches
            // neither branch of the counter, so the count becomes 0.
            _fieldType = (FieldTypeMap)System.Enum.ToObject(typeof(FieldTypeMap), conditionArgList[0]);
            _adjacentUnitNum = conditionArgList[1];
            // An undefined check type reaches the default branch of SatisfiesCondition, which
            // returns false.
            _checkType = (CheckTypeMap)System.Enum.ToObject(typeof(CheckTypeMap), conditionArgList[2]);
        }

        public override bool SatisfiesCondition()
        {
            // Example: arguments [1, 10, 0] mean own side, threshold 10, greater than or equal.
            // With 11 adjacent own creatures this returns true; with 9 it returns false.
            int adjacentUnitNum = _CountAdjacentFieldIndexNum();

            switch (_checkType)
            {
                case CheckTypeMap.Equal:
                    return adjacentUnitNum == _adjacentUnitNum ? true : false;
                case CheckTypeMap.GreaterThanOrEqual:
                    return adjacentUnitNum >= _adjacentUnitNum ? true : false;
                case CheckTypeMap.LessThanOrEqual:
                    return adjacentUnitNum <= _adjacentUnitNum ? true : false;
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// 隣接するフィールドにカードがどの程度配置されているかを数える
        /// </summary>
        /// <returns>隣接するフィールドにカードが置かれている数</returns>
        private int _CountAdjacentFieldIndexNum()
        {
            // 隣接する部分の正負に配置されたカードが条件を満たしているかを判定
            int num = 0;
            if (_fieldType == FieldTypeMap.Self || _fieldType == FieldTypeMap.Both)
            {
                // 隣接するフィールドインデックスの取得
                var adjacentFieldIndexList = FieldIndexHelper.GetAdjacentFieldIndexList(_abilityOwnerUserCardFieldIndex, false);
                BattleUser selefUser = _battleInfo.GetUserByUserId(_abilityOwnerUserId);
                
                // Only creature cards count. Each adjacent index adds one when
                // GetCreatureUserCardByFieldIndex returns a card rather than null.
                num += adjacentFieldIndexList.Count(fieldIndex => selefUser.GetCreatureUserCardByFieldIndex(fieldIndex) != null);
            }

            if (_fieldType == FieldTypeMap.Opponent || _fieldType == FieldTypeMap.Both)
            {
                // 隣接するフィールドインデックスの取得
                var adjacentFieldIndexList = FieldIndexHelper.GetAdjacentFieldIndexList(_abilityOwnerUserCardFieldIndex, true);
                // With Both, this block runs after the owner's block and its count is added to
                // num, so creatures on both sides are summed.
                BattleUser opponentUser = _battleInfo.GetOpponentBattleUserOf(_abilityOwnerUserId);
                
                num += adjacentFieldIndexList.Count(fieldIndex => opponentUser.GetCreatureUserCardByFieldIndex(fieldIndex) != null);
            }
            
            return num;
        }
    }
}
