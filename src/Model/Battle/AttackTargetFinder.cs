/*
 * Works out what a field card's attack hits. Each side has FIELD_CARD_COLUMN columns, with front
 * slots at indexes 0 to column count minus 1 and back slots one column count higher. The sides are
 * mirrored, so an attacker in column c faces the defender's column (column count - 1 - c). The
 * front slot blocks first, then the back slot, and with both empty the attack goes to the player.
 * Taunt can then redirect the attack to a taunt creature in the rows it reaches.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Helper;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using UnityEngine;

namespace Mana.Model.Battle
{
    public class AttackTargetFinder
    {
        // Field indexes are uint, so the column count is taken as uint here.
        private static readonly uint _FIELD_CARD_COLUMN = (uint)Config.FIELD_CARD_COLUMN;

        /// <summary>
        /// Unblockable always hits the player. Otherwise the attack is direct only when both slots
        /// of the facing column are empty.
        /// </summary>
        public static bool IsDirectAttack(UserCard attackerUserCard, BattleInfo battleInfo)
        {
            if (attackerUserCard.HasUnblockable())
            {
                return true;
            }
            
            // lineIndex is the attacker's column, mirrored when the opponent attacks. With 3
            // columns, index 4 (column 1) stays 1, while an opponent's index 3 (column 0) becomes
            // 2.
            uint lineIndex;
            if (battleInfo.SelfUser.UserId == battleInfo.AttackingSide.UserId)
            {
                lineIndex = attackerUserCard.FieldIndex % _FIELD_CARD_COLUMN;
            }
            else
            {
                lineIndex = (_FIELD_CARD_COLUMN - 1) - (attackerUserCard.FieldIndex % _FIELD_CARD_COLUMN);
            }

            bool isExistForwardDefenderUserCard = _IsExistForwardDefenderUserCard(lineIndex, battleInfo);
            if (isExistForwardDefenderUserCard)
            {
                return false;
            }

            bool isExistBackwardDefenderUserCard = _IsExistBackwardDefenderUserCard(lineIndex, battleInfo);
            if (isExistBackwardDefenderUserCard)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the facing front slot when it holds a creature, or else the facing back slot
        /// even if that is empty. With 3 columns and the self user attacking from index 0, the
        /// result is 2, or 5 when slot 2 is empty.
        /// </summary>
        public static uint GetDefenderFieldIndexUnaffectedByTaunt(UserCard attackerUserCard, BattleInfo battleInfo)
        {
            uint lineIndex;
            Side attackingSide = battleInfo.AttackingSide;
            if (battleInfo.SelfUser.UserId == attackingSide.UserId)
            {
                lineIndex = attackerUserCard.FieldIndex % _FIELD_CARD_COLUMN;
            }
            else
            {
                lineIndex = (_FIELD_CARD_COLUMN - 1) - (attackerUserCard.FieldIndex % _FIELD_CARD_COLUMN);
            }

            bool isExistForwardDefenderUserCard = _IsExistForwardDefenderUserCard(lineIndex, battleInfo);
            if (isExistForwardDefenderUserCard)
            {
                return attackingSide.UserId == battleInfo.SelfUser.UserId ? (_FIELD_CARD_COLUMN - 1) - lineIndex : lineIndex;
            }

            return attackingSide.UserId == battleInfo.SelfUser.UserId ? ((_FIELD_CARD_COLUMN - 1) - lineIndex) + _FIELD_CARD_COLUMN : lineIndex + _FIELD_CARD_COLUMN;
        }

        /// <summary>
        /// Returns the opponent player for a direct attack, or else the creature at the slot
        /// computed without taunt.
        /// </summary>
        public static ILifeModel GetDefenderLifeModelUnaffectedByTaunt(UserCard attackerUserCard, BattleInfo battleInfo)
        {
            BattleUser opponent = battleInfo.GetOpponentBattleUserOf(attackerUserCard.ControllerUserId);
            if (IsDirectAttack(attackerUserCard, battleInfo))
            {
                return opponent;
            }

            uint defenderUserCardFieldIndex = GetDefenderFieldIndexUnaffectedByTaunt(attackerUserCard, battleInfo);
            return opponent.GetCreatureUserCardByFieldIndex(defenderUserCardFieldIndex);
        }

        /// <summary>
        /// Applies taunt on top of the untaunted target. It searches rows from 0 up to the
        /// blocker's row, or all rows when the attack would be direct, and returns the first taunt
        /// creature found. Unblockable skips taunt entirely.
        /// </summary>
        public static ILifeModel GetDefenderLifeModelAffectedByTaunt(UserCard attackerUserCard, BattleInfo battleInfo)
        {
            if (attackerUserCard.HasUnblockable())
            {
                return battleInfo.GetOpponentBattleUserOf(attackerUserCard.ControllerUserId);
            }

            ILifeModel defenderLifeModel = GetDefenderLifeModelUnaffectedByTaunt(attackerUserCard, battleInfo);
            List<uint> checkRowFieldIndexList = new List<uint>();
            if (defenderLifeModel is BattleUser) // ユーザーを守るユーザーカードが無い場合
            {
                for (uint index = 0; index < Config.FIELD_CARD_ROW; index++)
                {
                    checkRowFieldIndexList.Add(index);
                }
            }
            else // ユーザーを守るユーザーカードがある場合
            {
                UserCard defenderUserCard = (UserCard)defenderLifeModel;
                uint rowIndexAtLineForDefenderUserCard = FieldIndexHelper.GetRowIndex(defenderUserCard.FieldIndex);
                // The range includes the blocker's row: a blocker in row 1 makes rows 0 and 1
                // searchable, and one in row 0 makes only row 0 searchable.
                Enumerable.Range(0, (int)rowIndexAtLineForDefenderUserCard + 1).ToList().ForEach(rowFieldIndex =>
                {
                    checkRowFieldIndexList.Add((uint)rowFieldIndex);
                });
            }

            BattleUser defenderBattleUser = battleInfo.GetUserByUserId(defenderLifeModel.ControllerUserId);
            // Priority is a creature's position among the defender's creatures in
            // UserCardAdditionalOrderList, keyed by field index. ToDictionary throws if two
            // creatures share a field index.
            var priorityMap = defenderBattleUser.UserCardAdditionalOrderList.Where(userCard => userCard.IsCreature()).Select((userCard, index) => new {
                fieldIndex = userCard.FieldIndex,
                priority = index
            }).
            ToDictionary(element => element.fieldIndex, element => element.priority);
            
            // Rows are scanned in ascending order, and within a row occupied slots are scanned by
            // ascending priority. So a taunt creature in a lower row, or one added earlier, wins.
            for (int index = 0; index < checkRowFieldIndexList.Count; index++)
            {
                uint rowIndex = checkRowFieldIndexList[index];
                var rowUserCardFieldIindexList = FieldIndexHelper.GetRowFieldIndexListByRowIndex(rowIndex).Where(rowFieldIndex => priorityMap.ContainsKey(rowFieldIndex)).OrderBy(rowFieldIndex => priorityMap[rowFieldIndex]).ToList();
                for (int rowUserCardFieldIindexIndex = 0; rowUserCardFieldIindexIndex < rowUserCardFieldIindexList.Count; rowUserCardFieldIindexIndex++)
                {
                    var userCardFieldIindex = rowUserCardFieldIindexList[rowUserCardFieldIindexIndex];
                    var userCard = defenderBattleUser.GetCreatureUserCardByFieldIndex(userCardFieldIindex);
                    if (userCard != null && userCard.HasTaunt())
                    {
                        return userCard;
                    }
                }
            }
            
            // If the searched rows hold no taunt creature, the untaunted target stands.
            return defenderLifeModel;
        }

        private static bool _IsExistForwardDefenderUserCard(uint lineIndex, BattleInfo battleInfo)
        {
            bool isBackword = false; 
            return _IsExistAtDefenderFieldIndex(lineIndex, battleInfo, isBackword);
        }

        private static bool _IsExistBackwardDefenderUserCard(uint lineIndex, BattleInfo battleInfo)
        {
            bool isBackword = true; 
            return _IsExistAtDefenderFieldIndex(lineIndex, battleInfo, isBackword);
        }
        
        /// <summary>
        /// When the self user attacks, the opponent is the defender and the column is mirrored
        /// here. When the opponent attacks, lineIndex is already mirrored. isBackword adds one
        /// column count to move from the front slot to the back slot.
        /// </summary>
        private static bool _IsExistAtDefenderFieldIndex(uint lineIndex, BattleInfo battleInfo, bool isBackword)
        {
            BattleUser defender;
            uint defenderIndex;
            Side attackingSide = battleInfo.AttackingSide;
            if (attackingSide.UserId == battleInfo.SelfUser.UserId)
            {
                defender = battleInfo.OpponentUser;
                defenderIndex = (_FIELD_CARD_COLUMN - 1) - lineIndex;
            }
            else
            {
                defender = battleInfo.SelfUser;
                defenderIndex = lineIndex;
            }

            if (isBackword)
            {
                defenderIndex += _FIELD_CARD_COLUMN;
            }

            return defender.GetCreatureUserCardByFieldIndex(defenderIndex) != null;
        }
    }
}
