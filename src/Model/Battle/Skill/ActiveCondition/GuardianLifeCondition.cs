/*
 * Compares the current guardian life of the owner, of the opponent, or of both, against an
 * expected value using one of three comparisons. The constructor reads target, expected life and
 * check type from argument positions 0 to 2. SatisfiesCondition picks the user or users and then
 * passes each life through _CheckLife, which applies the stored comparison.
 */
using System.Collections.Generic;
using static Mana.Model.Config;

namespace Mana.Model.Battle.Skill.ActiveCondition
{
    /// <summary>
    /// キーワード能力やパッシブ能力を使用する時の条件クラスの内，ガーディアンのライフに関連するクラス
    /// 以下の条件を判定することが可能な能力で使用する。
    /// ・対戦相手のガーディアンのライフが3未満である場合
    /// </summary>
    public class GuardianLifeCondition : ActiveConditionBase
    {
        // 対象の指定を行う列挙体
        public enum TargetTypeMap
        {
            /// <summary>
            /// Here Both requires each guardian's life to pass the same comparison. It does not add
            /// the two lives together.
            /// </summary>
            Both = 0,
            Self = 1,
            Opponent = 2
        }

        // 条件引数内のパラメータ指定インデックスマップ
        private enum _conditionArgIndexMap
        {
            TargetType = 0,
            RestLife = 1,
            CheckType = 2
        }

        // 条件チェック種別を指定する列挙体
        public enum CheckTypeMap
        {
            GreaterThanOrEqual = 0,
            LessThanOrEqual = 1,
            Equal = 2,
        }

        private readonly uint _abilityOwnerUserId;
        private readonly BattleInfo _battleInfo;
        private readonly TargetTypeMap _targetType;
        /// <summary>
        /// Kept as uint so it compares directly with the uint life that _CheckLife receives.
        /// </summary>
        private readonly uint _expectRestLife;
        private readonly CheckTypeMap _checkType;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="abilityOwnerUserId">能力の所有者のユーザーID</param>
        /// <param name="battleInfo">バトル情報</param>
        /// <param name="conditionArgList">能力発動条件の条件式を満たしている条件を指定している引数</param>
        public GuardianLifeCondition(uint abilityOwnerUserId, BattleInfo battleInfo, List<int> conditionArgList)
            : base(conditionArgList)
        {
            _abilityOwnerUserId = abilityOwnerUserId;
            _battleInfo = battleInfo;
            _targetType = (TargetTypeMap) System.Enum.ToObject(typeof(TargetTypeMap), conditionArgList[(int) _conditionArgIndexMap.TargetType]);
            // In an unchecked context a negative argument wraps to a very large uint.
            // LessThanOrEqual would then hold for any life.
            _expectRestLife = (uint) conditionArgList[(int) _conditionArgIndexMap.RestLife];
            _checkType = (CheckTypeMap) System.Enum.ToObject(typeof(CheckTypeMap), conditionArgList[(int) _conditionArgIndexMap.CheckType]);
        }

        /// <summary>
        /// Example for opponent life below 3: arguments [2, 2, 1] mean opponent, 2, less than or
        /// equal. A life of 2 passes and a life of 3 does not.
        /// </summary>
        public override bool SatisfiesCondition()
        {
            if (_targetType == TargetTypeMap.Self)
            {
                // 自身のガーディアンのライフ
                BattleUser selfUser = _battleInfo.GetUserByUserId(_abilityOwnerUserId);
                return _CheckLife(selfUser.GetCurrentLife());
            }
            else if (_targetType == TargetTypeMap.Opponent)
            {
                // 敵のガーディアンのライフ
                BattleUser opponentUser = _battleInfo.GetOpponentBattleUserOf(_abilityOwnerUserId);
                return _CheckLife(opponentUser.GetCurrentLife());
            }
            else if (_targetType == TargetTypeMap.Both)
            {
                // 自身と敵の両方のガーディアンのライフ
                BattleUser selfUser = _battleInfo.GetUserByUserId(_abilityOwnerUserId);
                BattleUser opponentUser = _battleInfo.GetOpponentBattleUserOf(_abilityOwnerUserId);
                // && short-circuits, so the opponent's life is not checked when the owner's life
                // fails. Example: arguments [0, 3, 1] with lives 2 and 5 give false.
                return _CheckLife(selfUser.GetCurrentLife()) && _CheckLife(opponentUser.GetCurrentLife());
            }
            else
            {
                // Reached only when the integer given to Enum.ToObject is none of the three
                // defined targets.
                MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "TargetTypeMapに存在しないTargetTypeを指定しています。");
                return false;
            }
        }

        /// <summary>
        /// ガーディアンのライフが条件を満たしているかを判定
        /// </summary>
        /// <param name="currentLife">ガーディアンのライフ</param>
        /// <returns>条件を満たしていればtrue，そうでなければfalse</returns>
        private bool _CheckLife(uint currentLife)
        {
            switch (_checkType)
            {
                case CheckTypeMap.GreaterThanOrEqual:
                    return currentLife >= _expectRestLife ? true : false;
                case CheckTypeMap.LessThanOrEqual:
                    return currentLife <= _expectRestLife ? true : false;
                case CheckTypeMap.Equal:
                    return currentLife == _expectRestLife ? true : false;
                default:
                    // Reached only for a check type integer outside 0 to 2.
                    MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "CheckTypeMapに存在しないCheckTypeを指定しています。");
                    return false;
            }
        }
    }
}
