/*
 * Holds only when the opponent has no creature card in the column derived from the ability owner's
 * card field index. The constructor only stores the owner's user ID, the field index and the
 * battle info. The condition arguments go to the base class and are not read here. Each check
 * scans the column again, so the result follows the current board.
 */
using System.Collections.Generic;
using Mana.Model.Battle.Helper;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.ActiveCondition
{
    /// <summary>
    /// 相手のユニットが同じ列に存在しないことを判定するキーワード能力。
    /// 以下の条件を判定することが可能な能力で使用する。
    /// ・相手のユニットが同じ列にいるという条件を満たしていないならば、能力発動
    /// </summary>
    public class NoEnemyUnitOnSameColumnCondition : ActiveConditionBase
    {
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
        public NoEnemyUnitOnSameColumnCondition(uint abilityOwnerUserId, uint abilityOwnerUserCardFieldIndex, BattleInfo battleInfo, List<int> conditionArgList)
            : base(conditionArgList)
        {
            _abilityOwnerUserId = abilityOwnerUserId;
            _abilityOwnerUserCardFieldIndex = abilityOwnerUserCardFieldIndex;
            _battleInfo = battleInfo;
        }

        public override bool SatisfiesCondition()
        {
            // 対戦相手ユーザーを取得
            BattleUser opponentUser = _battleInfo.GetOpponentBattleUserOf(_abilityOwnerUserId);
            
            // 能力の所有者のユーザーの配置フィールドインデックスの相対的な列インデックスを求める
            uint axisymmetricColumnIndex = FieldIndexHelper.GetAxisymmetricColumnIndex(_abilityOwnerUserCardFieldIndex);
        
            // 列のフィールドインデックスリストを計算
            var previousRowFieldIndexList = FieldIndexHelper.GetColumnFieldIndexListByColumnIndex(axisymmetricColumnIndex);
            // The scan stops at the first opponent creature it finds. Terrain cards are not
            // consulted, and an empty index list leaves the condition true.
            for (int i = 0; i < previousRowFieldIndexList.Count; i++)
            {
                // カードが置かれているか確認
                uint fieldIndex = previousRowFieldIndexList[i];
                UserCard userCard = opponentUser.GetCreatureUserCardByFieldIndex(fieldIndex);
                if (userCard != null)
                {
                    // カードが配置されていたら，目標を満たさないのでfalseで返答
                    return false;
                }
            }
            
            // 条件を満たしていることを返す
            return true;
        }
    }
}
