/*
 * Resolves a BattleTargetInfo against BattleInfo into game objects: one creature, one user, either
 * of those, or an ordered list for multi-target resolution. In the ordered results the attacking
 * side comes first, both among target users and among field areas. Within one area, creatures
 * follow placement order taken from the owner's UserCardAdditionalOrderList. The single-target
 * getters return null when the relevant array is empty but throw through Single when it holds
 * several entries.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Card;

namespace Mana.Model.Battle
{
    /// <summary>
    /// battleTargetInfoを用いて処理を行う際に便利な処理を集めたユーティリティクラス。
    /// 新たにbattleTargetInfoを作らずに、targetCoordinationや新たなコマンドで動的にコマンド生成を行いたい場合、
    /// このクラスを使用して処理を行うと良い。
    /// </summary>
    public class BattleTargetInfoHelper
    {
        private BattleInfo _battleInfo;
        private BattleTargetInfo _battleTargetInfo;

        /// <summary>
        /// Keeps references to both objects without copying, so later changes to the target info
        /// are visible to every method here.
        /// </summary>
        public BattleTargetInfoHelper(BattleInfo battleInfo, BattleTargetInfo battleTargetInfo)
        {
            _battleInfo = battleInfo;
            _battleTargetInfo = battleTargetInfo;
        }

        /// <summary>
        /// TargetInfoでTargetに指定されている1体のクリーチャーを取得する。
        /// TargetInfoの<see cref = "TargetFieldArea.FieldIndexes"/>がEmptyであればnullを返す。
        /// </summary>
        /// <returns>クリーチャーの<see cref = "Card.UserCard"/>インスタンス</returns>
        public UserCard GetSingleCreatureUserCard()
        {
            if (_battleTargetInfo.TargetFieldAreas.Length == 0)
            {
                return null;
            }
            // TargetFieldArea は TargetUser 単位で保持しているため、単体指定の場合は場のカードは最大で一つとなる。
            TargetFieldArea targetFieldArea = _battleTargetInfo.TargetFieldAreas.Single();
            // The Single call above throws if there are two or more areas. An area with no indexes
            // yields null rather than an exception.
            if (targetFieldArea.FieldIndexes.Length == 0)
            {
                return null;
            }
            BattleUser user = _battleInfo.GetUserByUserId(targetFieldArea.TargetSideUserId);
            // Single throws if the area holds several indexes, such as {1,2}.
            uint fieldIndex = targetFieldArea.FieldIndexes.Single();
            return user.GetCreatureUserCardByFieldIndex(fieldIndex);
        }

        /// <summary>
        /// TargetInfoでTargetに指定されている1人のユーザーを取得する。
        /// </summary>
        /// <returns>ユーザー</returns>
        public BattleUser GetSingleUser()
        {
            if (_battleTargetInfo.TargetUserIds.Length == 0)
            {
                return null;
            }
            // Single throws when more than one user id is set.
            uint targetUserId = _battleTargetInfo.TargetUserIds.Single();
            return _battleInfo.GetUserByUserId(targetUserId);
        }

        /// <summary>
        /// TargetInfoで指定された1枚のクリーチャーかプレイヤー情報を取得する。
        /// 指定がなければnullを返す。
        /// </summary>
        /// <returns><see cref = "Card.ILifeModel"/>インスタンス</returns>
        public ILifeModel GetSingleLifeModel()
        {
            // User targets take precedence. If both users and areas are set, only the single user
            // is returned and the areas are ignored.
            if (_battleTargetInfo.TargetUserIds.Length > 0)
            {
                return GetSingleUser();
            }
            if (_battleTargetInfo.TargetFieldAreas.Length > 0)
            {
                return GetSingleCreatureUserCard();
            }
            return null;
        }

        /// <summary>
        /// TargetInfoに指定された複数の<see cref = "Card.ILifeModel"/>を、予め決められた順に並び替え取得する。
        /// 主に攻撃、回復、ダメージ解決の際に使う。
        /// </summary>
        /// <returns><see cref = "Card.ILifeModel"/>インスタンスのリスト</returns>
        public List<ILifeModel> GetMultiLifeModelWithoutTerrain()
        {
            List<ILifeModel> targetLifeModelList = new List<ILifeModel>();
            uint attackingSideUserId = _battleInfo.AttackingSide.UserId;

            // OrderBy on a bool key puts false before true, so the attacking side's id, whose key
            // is false, comes first. The sort is stable, so the other ids keep their order. For
            // example, ids {7,3} with attacker 3 become {3,7}.
            _battleTargetInfo.TargetUserIds.OrderBy(targetUserId => targetUserId != attackingSideUserId).ToList().ForEach(targetUserId =>
            {
                targetLifeModelList.Add(_battleInfo.GetUserByUserId(targetUserId));
            });

            // OrderByDescending on a bool key puts true first, so the attacking side's area is
            // resolved before the opponent's. All users are added before any creatures.
            _battleTargetInfo.TargetFieldAreas.OrderByDescending(targetFieldArea => targetFieldArea.TargetSideUserId == attackingSideUserId).ToList().ForEach(targetFieldArea =>
            {
                targetLifeModelList.AddRange(_GetCreatureListAsILifeModel(targetFieldArea));
            });

            return targetLifeModelList;
        }

        /// <summary>
        /// TargetInfoに指定されたクリーチャーを、クリーチャー配置した順に、順に並び替えて返す。
        /// </summary>
        /// <returns><see cref = "Card.ILifeModel"/>の<see cref = "List"/>インスタンス</returns>
        private List<ILifeModel> _GetCreatureListAsILifeModel(TargetFieldArea targetFieldArea)
        {
            // Indexes in FieldIndexes that do not belong to a creature in
            // UserCardAdditionalOrderList are skipped.
            BattleUser targetUser = _battleInfo.GetUserByUserId(targetFieldArea.TargetSideUserId);
            // マルチターゲットの際、fieldIndexesの中身がクリーチャー配置の順になっていない可能性がある。
            // クリーチャー配置はUserCardAdditionalOrderListで順序が管理されているため、配置順にサーチしてコマンドの順番を入れ替える。
            Dictionary<uint, int> userCardPriorityMap = new Dictionary<uint, int>();
            int priority = 0;
            // Numbers only the creature entries, in list order, from 0 upward. If one FieldIndex
            // appears more than once, the later entry overwrites the earlier priority.
            targetUser.UserCardAdditionalOrderList.Where(userCard => userCard.IsCreature()).ToList().ForEach(userCard =>
            {
                userCardPriorityMap[userCard.FieldIndex] = priority;
                ++priority;
            });

            // Example: creatures were placed at fields 4, 1 and 2, giving priorities 4→0, 1→1 and
            // 2→2. FieldIndexes {1,2,4,5} then resolve to the creatures at 4, 1 and 2, in that
            // order, and 5 is dropped.
            return targetFieldArea.FieldIndexes.Where(fieldIndex => userCardPriorityMap.ContainsKey(fieldIndex)).OrderBy(fieldIndex => userCardPriorityMap[fieldIndex]).Select(fieldIndex => (ILifeModel)targetUser.GetCreatureUserCardByFieldIndex(fieldIndex)).ToList();
        }

        /// <summary>
        /// TargetInfoに指定されたフィールド情報を、攻撃側のユーザのものが先頭になるように並び替えて返す。
        /// </summary>
        public List<TargetFieldArea> GetMultiTargetFieldArea()
        {
            uint attackingSideUserId = _battleInfo.AttackingSide.UserId;

            // Uses the same stable ordering as GetMultiLifeModelWithoutTerrain, with the attacking
            // side's area first and the rest in stored order.
            return _battleTargetInfo.TargetFieldAreas.OrderByDescending(targetFieldArea => targetFieldArea.TargetSideUserId == attackingSideUserId).ToList();
        }

        /// <summary>
        /// ターゲットのセルの数を取得する。
        /// </summary>
        public uint GetTargetCellNum()
        {
            uint targetCellNum = 0;
            List<TargetFieldArea> targetFieldAreaArray = _battleTargetInfo.TargetFieldAreas.ToList();
            for (int i = 0; i < targetFieldAreaArray.Count; ++i)
            {
                TargetFieldArea targetFieldArea = targetFieldAreaArray[i];
                // Same total as BattleTargetInfo.GetTargetFieldIndexNum, returned as uint.
                // Duplicate indexes across areas are counted each time.
                targetCellNum += (uint)targetFieldArea.FieldIndexes.Count();
            }
            return targetCellNum;
        }
    }
}
