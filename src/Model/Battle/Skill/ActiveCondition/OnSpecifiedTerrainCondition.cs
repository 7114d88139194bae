/*
 * Holds when the ability owner is a creature standing on a terrain card at its own field index,
 * and that terrain matches the requested element or card status ID. With Any, any terrain matches.
 * The constructor reads the ID type from argument position 0 and takes every later argument as an
 * accepted ID. SatisfiesCondition rejects in order: non-creatures, then creatures with no terrain
 * beneath them, then terrains whose ID is not in the list.
 */
using System.Collections.Generic;
using System.Linq;
using static Mana.Model.Config;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.ActiveCondition
{
    /// <summary>
    /// キーワード能力やパッシブ能力を使用する時の条件クラスの内，カードが指定のテレインの上に置かれているかどうかの判定を行うクラス。
    /// 以下の条件を判定することが可能な能力で使用する。
    /// ・機械テレインの上にいる場合
    /// </summary>
    public class OnSpecifiedTerrainCondition : ActiveConditionBase
    {
        // 見る対象のIDの値を定める列挙体
        public enum CheckIdMap
        {
            /// <summary>
            /// These values match argument position 0. Any accepts a terrain of any kind and
            /// ignores the ID list.
            /// </summary>
            Any = 0,
            Element = 1,
            CardStatusId = 2
        }

        // 条件引数内のパラメータ指定インデックスマップ
        private enum _conditionArgIndexMap
        {
            CheckIdType = 0,
            CheckId = 1
        }

        private readonly uint _abilityOwnerUserId;
        private readonly CardType _abilityOwnerUserCardType;
        private readonly uint _abilityOwnerUserCardFieldIndex;
        private readonly BattleInfo _battleInfo;

        private readonly CheckIdMap _checkIdType;
        /// <summary>
        /// Several elements or card status IDs can be accepted at once. A terrain passes if its ID
        /// equals any entry.
        /// </summary>
        private readonly List<int> _checkIdList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="abilityOwnerUserId">能力の所有者のユーザーID</param>
        /// <param name="abilityOwnerUserCardType">能力の所有者のユーザーのカードの種類</param>
        /// <param name="abilityOwnerUserCardFieldIndex">能力の所有者のユーザーのカードのフィールドインデックス</param>
        /// <param name="battleInfo">バトル情報</param>
        public OnSpecifiedTerrainCondition(uint abilityOwnerUserId, CardType abilityOwnerUserCardType, uint abilityOwnerUserCardFieldIndex, BattleInfo battleInfo, List<int> conditionArgList)
            : base(conditionArgList)
        {
            // 情報の保持
            _abilityOwnerUserId = abilityOwnerUserId;
            _abilityOwnerUserCardType = abilityOwnerUserCardType;
            _abilityOwnerUserCardFieldIndex = abilityOwnerUserCardFieldIndex;
            _battleInfo = battleInfo;

            _checkIdType = (CheckIdMap) System.Enum.ToObject(typeof(CheckIdMap), (int)conditionArgList[(int) _conditionArgIndexMap.CheckIdType]);
            // Skip(1) takes every argument from position 1 onward. With a one-element list the ID
            // list is empty, and only Any can succeed.
            _checkIdList = conditionArgList.Skip(1).ToList();
        }

        public override bool SatisfiesCondition()
        {
            // 能力所持カードがクリーチャーであるかを確認
            if (_abilityOwnerUserCardType != CardType.Creature)
            {
                return false;
            }
            
            BattleUser abilityOwnerUser = _battleInfo.GetUserByUserId(_abilityOwnerUserId);
            // The terrain is looked up on the owner's own side, at the same field index as the
            // creature.
            UserCard rideTerrainUserCard = abilityOwnerUser.GetTerrainUserCardByFieldIndex(_abilityOwnerUserCardFieldIndex);
            
            // テレインに乗っているかを確認
            if (rideTerrainUserCard == null)
            {
                return false;
            }
            
            // テレインに乗っている時，identifierが0であれば，テレインに乗っていれば何でも良いので，スルー
            if (_checkIdType == CheckIdMap.Any)
            {
                return true;
            }
            
            // IDの指定に応じて，目標であるかを判定
            uint targetId = 0;
            if (_checkIdType == CheckIdMap.Element)
            {
                // Element is compared as the integer value of ElementType. Example: arguments [1,
                // 4, 6] accept a terrain whose ElementType converts to 4 or 6.
                targetId = (uint) rideTerrainUserCard.CardInfo.ElementType;
            }
            else if (_checkIdType == CheckIdMap.CardStatusId)
            {
                targetId = rideTerrainUserCard.CardInfo.CardStatusId;
            }
            else
            {
                MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "未定義のTargetIdMapに存在しないTypeIdを指定しています。");
            }
            
            // idListに存在していればOK
            return _checkIdList.Any(checkId => checkId == (int) targetId);
        }
    }
}
