/*
 * Holds the targets of a card use or skill: the acting user id, an array of targeted user ids, and
 * an array of TargetFieldArea entries. Each TargetFieldArea lists field indexes on one user's
 * side. Every non-empty constructor funnels into the three-argument one and fills missing parts
 * with empty arrays. Query methods turn a single target into a user or creature through
 * BattleInfo, or count and test the stored indexes. The Add methods grow the arrays by copying
 * into a longer one and skip duplicate user ids and duplicate indexes for the same user.
 */
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle
{
    /// <summary>
    /// カードの使用、スキルの使用を行う際に、その対象を保持するクラス。
    /// </summary>
    public class BattleTargetInfo
    {
        /// <summary>
        /// Leaves TargetUserIds and TargetFieldAreas null. Callers must assign both before using
        /// any member other than ToString, because the other members read the arrays' Length or
        /// enumerate them directly.
        /// </summary>
        public BattleTargetInfo() { }

        /// <param name="actionUserId">actionUserId</param>
        public BattleTargetInfo(uint actionUserId) : this(actionUserId, new uint[] { }, new TargetFieldArea[] { }) { }

        /// <param name="actionUserId">スキル使用者</param>
        /// <param name="targetUserId">ユーザーのID</param>
        public BattleTargetInfo(uint actionUserId, uint targetUserId) : this(actionUserId, new uint[] { targetUserId }, new TargetFieldArea[] { }) { }

        /// <param name="actionUserId">スキル使用者</param>
        /// <param name="targetFieldArea">クリーチャー</param>
        public BattleTargetInfo(uint actionUserId, TargetFieldArea targetFieldArea) : this(actionUserId, new uint[] { }, new TargetFieldArea[] { targetFieldArea }) { }

        /// <param name="actionUserId">スキル使用者</param>
        /// <param name="userCard">クリーチャー</param>
        public BattleTargetInfo(uint actionUserId, UserCard userCard) : this(actionUserId, new uint[] { }, new TargetFieldArea[] { new TargetFieldArea(userCard.FieldIndex, userCard.CurrentSide.UserId) }) { }

        /// <param name="actionUserId">スキル使用者</param>
        /// <param name="targetUserId">ユーザーのID</param>
        /// <param name="targetFieldArea">クリーチャー</param>
        public BattleTargetInfo(uint actionUserId, uint targetUserId, TargetFieldArea targetFieldArea) : this(actionUserId, new uint[] { targetUserId }, new TargetFieldArea[] { targetFieldArea }) { }

        /// <param name="actionUserId">スキル使用者</param>
        /// <param name="targetFieldAreas">クリーチャーの配列</param>
        public BattleTargetInfo(uint actionUserId, TargetFieldArea[] targetFieldAreas) : this(actionUserId, new uint[] { }, targetFieldAreas) { }

        /// <param name="actionUserId">スキル使用者</param>
        /// <param name="targetUserIds">ユーザーのIDの配列</param>
        /// <param name="targetFieldAreas">クリーチャーの配列</param>
        public BattleTargetInfo(uint actionUserId, uint[] targetUserIds, TargetFieldArea[] targetFieldAreas)
        {
            // The arrays are stored as passed, not copied. AddTargetUserId and AddTargetFieldArea
            // later replace these arrays rather than writing into them. AddTargetFieldIndex,
            // however, can change the FieldIndexes of a TargetFieldArea object that is already
            // stored here.
            ActionUserId = actionUserId;
            TargetUserIds = targetUserIds;
            TargetFieldAreas = targetFieldAreas;
        }



        /// <summary>スキル使用者のUserID</summary>
        public uint ActionUserId { set; get; }

        /// <summary>スキル対象ユーザーのUserIDの配列</summary>
        public uint[] TargetUserIds { set; get; }

        /// <summary>スキル対象フィールドのTargetFieldArea</summary>
        public TargetFieldArea[] TargetFieldAreas { set; get; }



        /// <summary>
        /// 単一のターゲットの ILifeModel を取得する。
        /// </summary>
        public ILifeModel GetSingleTarget(BattleInfo battleInfo)
        {
            // Exactly one user and no areas returns that user. Exactly one area and no users
            // returns the creature in that area. Any other shape, such as one user plus one area,
            // two users, or nothing at all, falls through to the failure branch.
            if (TargetUserIds.Length == 1 && TargetFieldAreas.Length == 0)
            {
                // ユーザー単一指定
                return battleInfo.GetUserByUserId(TargetUserIds.Single());
            }
            else if (TargetFieldAreas.Length == 1 && TargetUserIds.Length == 0)
            {
                // クリーチャー単一指定
                TargetFieldArea targetFieldArea = TargetFieldAreas.Single();
                BattleUser user = battleInfo.GetUserByUserId(targetFieldArea.TargetSideUserId);
                // GetSingleFieldIndex uses Single, so an area holding zero indexes or several,
                // such as {1,2}, throws instead of picking one.
                uint fieldIndex = targetFieldArea.GetSingleFieldIndex();
                UserCard creature = user.GetCreatureUserCardByFieldIndex(fieldIndex);
                return creature;
            }
            else
            {
                // Reports the failure through MANA_ASSERT and then returns null, so callers must
                // handle a null result.
                MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "battleTargetInfo doesn't contain single target");
                return null;
            }
        }

        /// <summary>
        /// 単一のターゲットのユーザーIDを取得する。
        /// </summary>
        public uint GetSingleTargetUserId()
        {
            // Single throws unless there is exactly one id. For example, {3,5} or an empty array
            // both throw.
            return TargetUserIds.Single();
        }

        /// <summary>
        /// 単一のターゲットの TargetField を取得する。
        /// </summary>
        public TargetFieldArea GetSingleTargetFieldArea()
        {
            return TargetFieldAreas.Single();
        }

        /// <summary>
        /// 引数に示したユーザーの TargetField を取得する。
        /// </summary>
        public TargetFieldArea GetTargetFieldArea(uint userId)
        {
            // Linear search that returns the first area whose side user matches.
            for (int i = 0; i < TargetFieldAreas.Length; i++)
            {
                if (TargetFieldAreas[i].TargetSideUserId == userId)
                {
                    return TargetFieldAreas[i];
                }
            }
            // When no area matches, a new empty area for userId is returned but not added to
            // TargetFieldAreas. AddTargetFieldIndex relies on this: it fills the detached area
            // first and only then appends it.
            return new TargetFieldArea(new uint[] { }, userId);
        }

        /// <summary>
        /// クリーチャーのフィールド番号を取得する。
        /// </summary>
        public uint GetTargetFieldIndex()
        {
            // Looks only at the first area's first index. It returns 0 when there are no areas or
            // when the first area is empty, so a result of 0 cannot be told apart from a real
            // field index 0.
            if (TargetFieldAreas.Length > 0)
            {
                TargetFieldArea targetFieldArea = TargetFieldAreas[0];
                if (targetFieldArea.FieldIndexes.Length > 0)
                {
                    return targetFieldArea.FieldIndexes[0];
                }
            }
            return 0;
        }

        /// <summary>
        /// 引数に指定したユーザのフィールド番号を保持しているかどうかを返す。
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="fieldIndex"></param>
        /// <returns>フィールド番号を保持しているならtrue、そうでなければfalse。</returns>
        public bool ContainsFieldIndex(uint userId, uint fieldIndex)
        {
            if (TargetFieldAreas.Length == 0)
            {
                return false;
            }
            else
            {
                // FirstOrDefault checks only the first area for userId. If AddTargetFieldArea
                // appended a second area for the same user, indexes held only in that later area
                // are reported as absent.
                TargetFieldArea tmpTargetFieldArea = TargetFieldAreas.FirstOrDefault(_targetFieldArea => _targetFieldArea.TargetSideUserId == userId);
                if (tmpTargetFieldArea == null)
                {
                    return false;
                }
                else
                {
                    return tmpTargetFieldArea.FieldIndexes.Contains(fieldIndex);
                }
            }
        }

        /// <summary>
        /// 何かしらのターゲットがあるかどうかを取得する。
        /// </summary>
        public bool HasAnyTarget()
        {
            // A user id counts as a target on its own. Field areas count only if they hold at
            // least one index, so a single area with FieldIndexes {} and no users gives false.
            if (TargetUserIds.Length > 0)
            {
                return true;
            }
            else
            {
                return TargetFieldAreas.Any(targetFieldArea => targetFieldArea.FieldIndexes.Length > 0);
            }
        }

        /// <summary>
        /// 対象となるセルの個数を取得する。
        /// </summary>
        public int GetTargetFieldIndexNum()
        {
            int targetFieldIndexNum = 0;
            // Sums index counts across all areas without removing duplicates. For example, areas
            // {1,3} and {2} give 3.
            TargetFieldAreas.ToList().ForEach(targetFieldArea => { targetFieldIndexNum += targetFieldArea.FieldIndexes.Length; });
            return targetFieldIndexNum;
        }

        #region ToString

        public override string ToString()
        {
            // Unlike the other members, ToString accepts null arrays and renders each one as an
            // empty string.
            string tmpTargetUserIds = string.Empty;
            if (this.TargetUserIds != null)
            {
                tmpTargetUserIds = string.Join(",", this.TargetUserIds.Select(targetUserId => targetUserId.ToString()).ToArray());
            }

            string tmpTargetFieldAreas = string.Empty;
            if (TargetFieldAreas != null)
            {
                tmpTargetFieldAreas = string.Join(",", TargetFieldAreas.Select(targetFieldArea => targetFieldArea.ToString()).ToArray());
            }

            return string.Format("[BattleTargetInfo: ActionUserId={0}, TargetUserIds={1}, TargetFields={2}",
                                 ActionUserId, tmpTargetUserIds, tmpTargetFieldAreas);
        }

        #endregion

        /// <summary>
        /// 指定したユーザのIDが含まれているかどうか調べる。
        /// </summary>
        public bool HasTargetUserId(uint userId)
        {
            // Used by AddTargetUserId so that the same user id is never stored twice.
            return TargetUserIds.Any((uint targetUserId) => targetUserId == userId);
        }

        /// <summary>
        /// 指定したユーザのフィールド情報が含まれているかどうか調べる。
        /// </summary>
        public bool HasTargetFieldArea(uint userId)
        {
            return TargetFieldAreas.Any((targetFieldArea) => targetFieldArea.TargetSideUserId == userId);
        }

        /// <summary>
        /// ユーザIDを追加する。
        /// </summary>
        /// <param name="targetUserId">追加するユーザのID</param>
        public void AddTargetUserId(uint targetUserId)
        {
            // Appends at the end and keeps insertion order. For example, {2} plus 5 gives {2,5},
            // and adding 2 again leaves {2,5} unchanged.
            if (!HasTargetUserId(targetUserId))
            {
                uint[] newTargetUserIds = new uint[this.TargetUserIds.Length + 1];
                System.Array.Copy(this.TargetUserIds, newTargetUserIds, TargetUserIds.Length);

                newTargetUserIds[TargetUserIds.Length] = targetUserId;

                this.TargetUserIds = newTargetUserIds;
            }
        }

        /// <summary>
        /// 指定したターゲット情報を追加する。
        /// </summary>
        public void AddTargetFieldArea(TargetFieldArea targetFieldArea)
        {
            // Appends without checking for an existing area for the same user. Use
            // AddTargetFieldIndex when indexes should be merged into one area per user.
            TargetFieldArea[] newTargetFieldAreas = new TargetFieldArea[this.TargetFieldAreas.Length + 1];
            System.Array.Copy(this.TargetFieldAreas, newTargetFieldAreas, TargetFieldAreas.Length);

            newTargetFieldAreas[TargetFieldAreas.Length] = targetFieldArea;

            this.TargetFieldAreas = newTargetFieldAreas;
        }

        /// <summary>
        /// 指定したユーザIDへの、指定したフィールド情報を追加する。
        /// </summary>
        /// <param name="userId">追加するユーザのID</param>
        /// <param name="fieldIndex">追加するフィールド番号</param>
        public void AddTargetFieldIndex(uint userId, uint fieldIndex)
        {
            // Gets either the existing area for userId, which is then changed in place, or a new
            // detached one.
            TargetFieldArea tmpTargetFieldArea = GetTargetFieldArea(userId);
            if (!tmpTargetFieldArea.FieldIndexes.Contains(fieldIndex))
            {
                // UpdateFieldIndexes appends the index and sorts ascending. For example, an area
                // holding {1,4} given 2 becomes {1,2,4}.
                tmpTargetFieldArea.UpdateFieldIndexes(fieldIndex);
            }

            // Only a detached new area is appended. An existing area is already in the array, and
            // appending it again would list the same user twice.
            if (!HasTargetFieldArea(userId))
            {
                AddTargetFieldArea(tmpTargetFieldArea);
            }
        }

        /// <summary>
        /// 現在のターゲット情報が単一の対象を指定しているかどうか調べる。
        /// </summary>
        public bool IsSingleTargetUnit()
        {
            // Counts areas only, not the indexes inside them. A single area holding {1,2} still
            // returns true.
            return (this.TargetUserIds.Length == 0 && this.TargetFieldAreas.Length == 1);
        }
    }
}
