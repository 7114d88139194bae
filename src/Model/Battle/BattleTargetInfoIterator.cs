/*
 * Walks the targets described by a BattleTargetInfo and hands each resolved item to a
 * caller-supplied action, looking up users and cards through the BattleInfo passed at
 * construction. Field areas are visited in listed order, and within each area its field indexes in
 * order. Each method reads the target info only and changes nothing itself; any effect comes from
 * the action.
 */
using System;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle {
    public class BattleTargetInfoIterator {
        private BattleInfo _battleInfo;

        public BattleTargetInfoIterator(BattleInfo battleInfo) {
            _battleInfo = battleInfo;
        }
        /// <summary>
        /// Passes the area's side user id with each raw index and does no card lookup, so indexes
        /// whose slot holds no card are still visited.
        /// </summary>
        public void ForEachFieldIndex(BattleTargetInfo battleTargetInfo, Action<uint, uint> action) {
            battleTargetInfo.TargetFieldAreas.ToList().ForEach(targetFieldArea => {
                targetFieldArea.FieldIndexes.ToList().ForEach(targetFieldIndex => {
                    action(targetFieldArea.TargetSideUserId, targetFieldIndex);
                });
            });
        }
        /// <summary>
        /// The user is looked up once per area; indexes whose creature slot returns null are
        /// skipped silently.
        /// </summary>
        public void ForEachCreatureUserCard(BattleTargetInfo battleTargetInfo, Action<UserCard> action) {
            battleTargetInfo.TargetFieldAreas.ToList().ForEach(targetFieldArea => {
                BattleUser targetUser = _battleInfo.GetUserByUserId(targetFieldArea.TargetSideUserId);
                targetFieldArea.FieldIndexes.ToList().ForEach(targetFieldIndex => {
                    UserCard userCard = targetUser.GetCreatureUserCardByFieldIndex(targetFieldIndex);
                    if (userCard != null) {
                        action(userCard);
                    }
                });
            });
        }
        /// <summary>
        /// All creature slots of an area come before its terrain slots, so indexes 0 and 1 yield
        /// creature0, creature1, terrain0, terrain1.
        /// </summary>
        public void ForEachUserCard(BattleTargetInfo battleTargetInfo, Action<UserCard> action) {
            battleTargetInfo.TargetFieldAreas.ToList().ForEach(targetFieldArea => {
                BattleUser targetUser = _battleInfo.GetUserByUserId(targetFieldArea.TargetSideUserId);
                targetFieldArea.FieldIndexes.ToList().ForEach(targetFieldIndex => {
                    UserCard userCard = targetUser.GetCreatureUserCardByFieldIndex(targetFieldIndex);
                    if (userCard != null) {
                        action(userCard);
                    }
                });
                targetFieldArea.FieldIndexes.ToList().ForEach(targetFieldIndex => {
                    UserCard userCard = targetUser.GetTerrainUserCardByFieldIndex(targetFieldIndex);
                    if (userCard != null) {
                        action(userCard);
                    }
                });
            });
        }
        /// <summary>
        /// Uses TargetUserIds rather than field areas, so it is independent of the field-based
        /// methods.
        /// </summary>
        public void ForEachBattleUser(BattleTargetInfo battleTargetInfo, Action<BattleUser> action) {
            battleTargetInfo.TargetUserIds.ToList().ForEach(targetUserId => {
                BattleUser targetUser = _battleInfo.GetUserByUserId(targetUserId);
                action(targetUser);
            });
        }
        /// <summary>
        /// Visits targeted users first, then occupied creature slots; terrain cards are not
        /// included.
        /// </summary>
        public void ForEachLifeModel(BattleTargetInfo battleTargetInfo, Action<ILifeModel> action) {
            ForEachBattleUser(battleTargetInfo, battleUser => {
                action(battleUser);
            });
            ForEachCreatureUserCard(battleTargetInfo, userCard => {
                action(userCard);
            });
        }
    }
}
