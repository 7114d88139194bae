/*
 * Reports whether the chosen side's guardian is awake. It reads the side from the condition
 * arguments on each check, selects either the controller or the opponent, and returns that user's
 * IsAwake.
 */
using System.Collections.Generic;
using static Mana.Model.Config;

namespace Mana.Model.Battle.Skill.ActiveCondition
{
    /// <summary>
    /// ユーザーの覚醒判定を行うクラス。
    /// 以下の条件を判定することが可能な能力で使用する。
    /// ・自分のカードは、自分のガーディアンが覚醒状態であるとき、バトルアビリティ「エールⅡ」を起動する
    /// </summary>
    public class IsGuardianAwakeCondition : ActiveConditionBase
    {
        // 陣地を指定するValueTypeのマップ
        private enum _sideType
        {
            self = 1,
            opponent = 2,
        }
        
        private readonly BattleInfo _battleInfo;
        /// <summary>
        /// Not assigned in this class, so it keeps its default value 0 and the side is read from
        /// the first argument.
        /// </summary>
        private readonly int _sideTypeIndex;
        private readonly uint _controllerUserId;

        public IsGuardianAwakeCondition(BattleInfo battleInfo, List<int> conditionArgList, uint controllerUserId)
            : base(conditionArgList)
        {
            _battleInfo = battleInfo;
            _conditionArgList = conditionArgList;
            _controllerUserId = controllerUserId;
        }

        public override bool SatisfiesCondition()
        {
            int sideType = _conditionArgList[_sideTypeIndex];
            
            // The side integer is validated at check time rather than in the constructor. Only 1
            // (self) and 2 (opponent) are defined.
            MANA_ASSERT.Assert(
                System.Enum.IsDefined(typeof(_sideType), (_sideType) sideType),
                ErrorCode.INVALID_PARAMETERS,
                "Not implemented sideType:" + sideType);

            var parameterSelectType = (_sideType) sideType;

            // Any value other than self selects the opponent.
            BattleUser targetUser = parameterSelectType == _sideType.self
                ? _battleInfo.GetUserByUserId(_controllerUserId)
                : _battleInfo.GetOpponentBattleUserOf(_controllerUserId);
            return targetUser.IsAwake;
        }
    }
}
