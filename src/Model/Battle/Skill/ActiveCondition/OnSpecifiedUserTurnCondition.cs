/*
 * Tests whether the current turn belongs to the ability owner (attacking side) or to the other
 * user (defending side). It reads the side integer from the condition arguments on each check and
 * asks the battle info whose turn it is.
 */
using System.Collections.Generic;
using static Mana.Model.Config;

namespace Mana.Model.Battle.Skill.ActiveCondition
{
     /// <summary>
    /// キーワード能力やパッシブ能力を使用する時の条件クラスの内，特定のユーザーのターンに関連するクラス。
    /// 以下の条件を判定することが可能な能力で使用する。
    /// ・攻撃側のプレイヤーの場合
    /// </summary>
    public class OnSpecifiedUserTurnCondition : ActiveConditionBase
    {
        // 陣地を指定するValueTypeのマップ
        private enum _sideType
        {
            attackingSide = 1,
            defendingSide = 2,
        }
        
        private readonly uint _abilityOwnerUserId;
        private readonly BattleInfo _battleInfo;
        /// <summary>
        /// Not assigned in this class, so it stays 0 and the side is read from the first argument.
        /// </summary>
        private readonly int _sideTypeIndex;

        public OnSpecifiedUserTurnCondition(uint abilityOwnerUserId, BattleInfo battleInfo, List<int> conditionArgList)
            : base(conditionArgList)
        {
            _abilityOwnerUserId = abilityOwnerUserId;
            _battleInfo = battleInfo;
            _conditionArgList = conditionArgList;
        }

        public override bool SatisfiesCondition()
        {
            // 引数で指定されたsideTypeを評価する
            int sideType = _conditionArgList[_sideTypeIndex];
            
            // Only 1 and 2 are defined, and the check runs each time the condition is evaluated.
            MANA_ASSERT.Assert(
                System.Enum.IsDefined(typeof(_sideType), (_sideType)sideType),
                ErrorCode.INVALID_PARAMETERS,
                "Not implemented CardParameterSelectType:" + sideType);

            var parameterSelectType = (_sideType)sideType;

            // attackingSide holds during the owner's turn. Any other side holds when it is not the
            // owner's turn.
            return parameterSelectType == _sideType.attackingSide
                ? _battleInfo.IsUserTurn(_abilityOwnerUserId)
                : !_battleInfo.IsUserTurn(_abilityOwnerUserId);
        }
    }
}
