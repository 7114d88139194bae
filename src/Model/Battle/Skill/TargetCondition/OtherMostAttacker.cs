/*
 * Removes one highest-power creature from a list of candidate field indices and returns the rest.
 * Cards are looked up on the target side's user. The first pass finds the highest current power
 * among occupied indices, and the second collects every index whose card has that power. If
 * several tie, one is picked at random with the battle's InternalRandom. The input list itself is
 * changed and returned. A list of one or zero candidates gives an empty list, and a list whose
 * indices hold no creature card comes back unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    public class OtherMostAttacker : TargetConditionBase
    {
        public OtherMostAttacker()
        {
        }

        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            var user = battleInfo.GetUserByUserId(targetSide.UserId);

            // 対象が1体以下なら、結果は空になる
            if (fieldIndexList.Count <= 1)
            {
                return new List<uint>();
            }
            
            // Starting at 0 means that when every present card has 0 power, those cards still
            // match the tie test below.
            uint mostAttack = 0;
            // 最大攻撃力を求める
            fieldIndexList.ForEach(fieldIndex =>
                {
                    var userCard = user.GetCreatureUserCardByFieldIndex(fieldIndex);
                    if (userCard == null)
                    {
                        return;
                    }

                    if (mostAttack < userCard.GetCurrentPower())
                    {
                        mostAttack = userCard.GetCurrentPower();
                    }
                });

            // 最大攻撃力のユニットのインデックスを取得
            var mostAttackFieldIndexList = fieldIndexList.Where(fieldIndex =>
            {
                var userCard = user.GetCreatureUserCardByFieldIndex(fieldIndex);
                if (userCard != null
                    && userCard.GetCurrentPower() == mostAttack)
                {
                    return true;
                }

                return false;
            }).ToList();
            if (mostAttackFieldIndexList.Count == 0)
            {
                return fieldIndexList;
            }
            // Next's upper bound is exclusive, so every tied index can be picked. For example,
            // powers 3, 5, 5 at indices 0, 1, 2 remove either 1 or 2 and return the other two
            // indices.
            var mostAttackerFieldIndex = mostAttackFieldIndexList[battleInfo.InternalRandom.Next(0, mostAttackFieldIndexList.Count)];

            // If every index had an empty slot, the list is returned above without any removal.
            fieldIndexList.Remove(mostAttackerFieldIndex);

            // This is the caller's list, changed in place, not a copy.
            return fieldIndexList;
        }
    }
}
