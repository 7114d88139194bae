/*
 * Counts the cards, terrains and creatures alike, whose card status ID is in a given list, on the
 * owner's side, the opponent's side or both, and compares the total with a threshold. The
 * constructor reads field type, threshold and check type from argument positions 0 to 2. It treats
 * every later argument as a target card status ID, so the argument list has a variable length. The
 * count is taken afresh on each SatisfiesCondition call.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.ActiveCondition
{
    /// <summary>
    /// キーワード能力やパッシブ能力を使用する時の条件クラスの内，フィールド上に置かれている指定カードステータスIDのカードの枚数に関連するクラス。
    /// 以下の条件を判定することが可能な能力で使用する。
    /// ・自分のフィールド上に、『ウガルルン:PM1』と『ウガルルン:PM2』と『ウガルルン:PM3』の、3種類のカードを、合計20枚以上置く。
    /// </summary>
    public class CardStatusIdPlacedNumCondition : ActiveConditionBase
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

        // 条件引数内のパラメータ指定インデックスマップ
        private enum _conditionArgMap
        {
            FieldType = 0,
            CheckValue = 1,
            CheckType = 2,
            /// <summary>
            /// Every argument from this position to the end of the list is a target card status ID.
            /// </summary>
            TargetCardStatusIdsStartingIndex = 3
        }

        private readonly FieldTypeMap _fieldType;
        private readonly int _checkNum;
        private readonly CheckTypeMap _checkType;
        private readonly List<uint> _targetCardStatusIdList;
        private readonly uint _controllerUserId;
        private readonly BattleInfo _battleInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="controllerUserId">能力の所有者のユーザーID</param>
        /// <param name="battleInfo">バトル情報</param>
        public CardStatusIdPlacedNumCondition(uint controllerUserId, BattleInfo battleInfo, List<int> conditionArgList)
            : base(conditionArgList)
        {
            _controllerUserId = controllerUserId;
            _battleInfo = battleInfo;

            _fieldType = (FieldTypeMap) System.Enum.ToObject(typeof(FieldTypeMap), conditionArgList[0]);
            _checkNum = conditionArgList[1];
            _checkType = (CheckTypeMap) System.Enum.ToObject(typeof(CheckTypeMap), conditionArgList[2]);

            // カードステータスIDリストの作成
            _targetCardStatusIdList = new List<uint>();
            // An argument list with only three entries leaves the target list empty, and the count
            // is then always 0.
            for (int i = (int)_conditionArgMap.TargetCardStatusIdsStartingIndex; i < conditionArgList.Count; i++)
            {
                // Duplicate IDs do not count a card twice, because the counter only asks whether a
                // card's ID is contained in this list.
                _targetCardStatusIdList.Add((uint)conditionArgList[i]);
            }
        }

        public override bool SatisfiesCondition()
        {
            // Example: arguments [1, 20, 0, 101, 102, 103] mean own side, at least 20 cards with
            // status ID 101, 102 or 103. Placed counts of 8, 7 and 6 give 21, which returns true.
            int targetCardStatusIdNum = _CountTargetCardStatusIdNum();

            switch (_checkType)
            {
                case CheckTypeMap.Equal:
                    return targetCardStatusIdNum == _checkNum ? true : false;
                case CheckTypeMap.GreaterThanOrEqual:
                    return targetCardStatusIdNum >= _checkNum ? true : false;
                case CheckTypeMap.LessThanOrEqual:
                    return targetCardStatusIdNum <= _checkNum ? true : false;
                default:
                    return false;
            }
        }
    
        /// <summary>
        /// 対象陣地のフィールド上に置かれている指定カードステータスIDのカードの枚数を数える
        /// </summary>
        /// <returns>対象陣地のフィールド上の指定カードステータスIDのカードの枚数</returns>
        private int _CountTargetCardStatusIdNum()
        {
            int num = 0;
            if (_fieldType == FieldTypeMap.Self || _fieldType == FieldTypeMap.Both)
            {
                // 自身の陣地
                BattleUser selfUser = _battleInfo.GetUserByUserId(_controllerUserId);
                // Terrain and creature cards are merged into one list so that a status ID can
                // match a card of either kind.
                List<UserCard> selfAllUserCardList = selfUser.GetTerrainUserCards();
                selfAllUserCardList.AddRange(selfUser.GetCreatureUserCards());
                
                // A card adds one when its CardStatusId appears anywhere in the target list.
                num += selfAllUserCardList.Count(userCard => _targetCardStatusIdList.Contains(userCard.CardStatusId));
            }

            if (_fieldType == FieldTypeMap.Opponent || _fieldType == FieldTypeMap.Both)
            {
                // 敵陣地
                BattleUser opponentUser = _battleInfo.GetOpponentBattleUserOf(_controllerUserId);
                List<UserCard> opponentAllUserCardList = opponentUser.GetTerrainUserCards();
                opponentAllUserCardList.AddRange(opponentUser.GetCreatureUserCards());
                
                // With Both, the opponent's matching cards are added to the owner's count.
                num += opponentAllUserCardList.Count(userCard => _targetCardStatusIdList.Contains(userCard.CardStatusId));
            }

            return num;
        }
    }
}
