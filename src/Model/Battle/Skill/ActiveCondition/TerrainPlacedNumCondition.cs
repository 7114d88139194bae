/*
 * Counts terrain cards on the owner's side, the opponent's side or both, and compares the total
 * with a threshold. It can count all terrains or only those whose element or card status ID equals
 * one target value. The constructor reads five integers from fixed positions. _CountTerrainNum
 * recounts the current terrains on every SatisfiesCondition call.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.ActiveCondition
{
    /// <summary>
    /// キーワード能力やパッシブ能力を使用する時の条件クラスの内，フィールド上に置かれているテレインカードの数に関連するクラス。
    /// 以下の条件を判定することが可能な能力で使用する。
    /// ・自分のフィールド上に置かれているテレインカードが2枚以上であるなら、能力を発動する
    /// </summary>
    public class TerrainPlacedNumCondition : ActiveConditionBase
    {
        // 対象のフィールドタイプを指定する列挙体
        public enum FieldTypeMap
        {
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

        // 見る対象のIDの種類を指定する列挙体
        public enum TargetIdMap
        {
            /// <summary>
            /// Any counts every terrain and ignores TargetId. Element and CardStatusId count only
            /// terrains whose value equals TargetId.
            /// </summary>
            Any = 0,
            Element = 1,
            CardStatusId = 2,
        }

        // 条件引数内のパラメータ指定インデックスマップ
        private enum _conditionArgMap
        {
            /// <summary>
            /// In this class the threshold sits at position 3 and the check type at position 4,
            /// after the ID type and ID.
            /// </summary>
            FieldType = 0,
            TargetIdType = 1,
            TargetId = 2,
            TerrainNum = 3,
            CheckType = 4
        }

        private readonly FieldTypeMap _fieldType;
        private readonly TargetIdMap _targetIdType;
        private readonly int _targetId;
        private readonly int _terrainNum;
        private readonly CheckTypeMap _checkType;
        private readonly uint _controllerUserId;
        private readonly BattleInfo _battleInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="controllerUserId">能力の所有者のユーザーID</param>
        /// <param name="battleInfo">バトル情報</param>
        public TerrainPlacedNumCondition(uint controllerUserId, BattleInfo battleInfo, List<int> conditionArgList)
            : base(conditionArgList)
        {
            _controllerUserId = controllerUserId;
            _battleInfo = battleInfo;

            _fieldType = (FieldTypeMap)System.Enum.ToObject(typeof(FieldTypeMap), conditionArgList[(int)_conditionArgMap.FieldType]);
            _targetIdType = (TargetIdMap) System.Enum.ToObject(typeof(TargetIdMap), conditionArgList[(int) _conditionArgMap.TargetIdType]);
            // A single int, so only one element or card status ID can be matched per condition.
            _targetId = conditionArgList[(int)_conditionArgMap.TargetId];
            _terrainNum = conditionArgList[(int)_conditionArgMap.TerrainNum];
            _checkType = (CheckTypeMap)System.Enum.ToObject(typeof(CheckTypeMap), conditionArgList[(int)_conditionArgMap.CheckType]);
        }

        public override bool SatisfiesCondition()
        {
            // Example: arguments [1, 1, 3, 2, 0] mean own side, by element, element 3, at least 2.
            // Two own terrains of element 3 plus one of another element give 2, which returns
            // true.
            int terrainNum = _CountTerrainNum();

            switch (_checkType)
            {
                case CheckTypeMap.Equal:
                    return terrainNum == _terrainNum ? true : false;
                case CheckTypeMap.GreaterThanOrEqual:
                    return terrainNum >= _terrainNum ? true : false;
                case CheckTypeMap.LessThanOrEqual:
                    return terrainNum <= _terrainNum ? true : false;
                default:
                    // An undefined check type yields false.
                    return false;
            }
        }
    
        /// <summary>
        /// 対象陣地のフィールド上に置かれているテレインカードの枚数を数える
        /// </summary>
        /// <returns>対象陣地のフィールド上のテレインカードの数</returns>
        private int _CountTerrainNum()
        {
            int num = 0;
            if (_fieldType == FieldTypeMap.Self || _fieldType == FieldTypeMap.Both)
            {
                // 自身の陣地
                List<UserCard> myAllTerrainUserCards = _battleInfo.GetUserByUserId(_controllerUserId).GetTerrainUserCards();
                // Any takes the plain list count.
                if (_targetIdType == TargetIdMap.Any)
                {
                    num += myAllTerrainUserCards.Count();
                }
                else
                {
                    // Both alternatives test _targetIdType. For an ID type other than Element or
                    // CardStatusId no card matches, and this side adds 0.
                    num += myAllTerrainUserCards.Count(terrainUserCard =>
                        (_targetIdType == TargetIdMap.Element && _targetId == (int)terrainUserCard.CardInfo.ElementType)
                        ||
                        (_targetIdType == TargetIdMap.CardStatusId && _targetId == terrainUserCard.CardStatusId));
                }
            }

            // With Both, the opponent's matching terrains are added to the owner's count.
            if (_fieldType == FieldTypeMap.Opponent || _fieldType == FieldTypeMap.Both)
            {
                // 敵陣地
                List<UserCard> opponentAllTerrainUserCards = _battleInfo.GetOpponentBattleUserOf(_controllerUserId).GetTerrainUserCards();
                if (_targetIdType == TargetIdMap.Any)
                {
                    num += opponentAllTerrainUserCards.Count();
                }
                else
                {
                    num += opponentAllTerrainUserCards.Count(terrainUserCard =>
                        (_targetIdType == TargetIdMap.Element && _targetId == (int)terrainUserCard.CardInfo.ElementType)
                        ||
                        (_targetIdType == TargetIdMap.CardStatusId && _targetId == terrainUserCard.CardStatusId));
                }
            }

            return num;
        }
    }
}
