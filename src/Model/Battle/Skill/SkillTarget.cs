/*
 * Computes which players and field cells a skill may target, from one SkillTargetModel master
 * record. Candidate cells for each side start as every field index and are narrowed three times:
 * by placement relative to a reference cell, by what occupies each cell, and by an optional
 * condition object built by reflection. A TargetNumBase strategy then applies its counting rules
 * to check usability, validate a user's selection or produce the final targets. Every public path
 * goes through GetBattleTargetInfo, which combines living player targets with the per-side cell
 * lists. Fields are assigned only in the constructor, and SkillTargetFactory caches and shares
 * instances per target type.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.ActionableConditionChecker;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Helper;
using Mana.Model.Battle.Skill.TargetCondition;
using Mana.Model.Battle.Skill.TargetNum;
using Mana.Model.Battle.Validator;
using Mana.Model.Card;
using Mana.Model.MasterData;

namespace Mana.Model.Battle.Skill
{
    public class SkillTarget
    {
        /// <summary>
        /// Sentinel meaning no reference cell is known. Placements that are relative to a cell
        /// assert that a real index was given instead.
        /// </summary>
        private const uint FieldIndexNone = 9999;
        private const string DEFAULT_VALIDATION_TEXT_KEY = "BATTLE_SCENE_INVALID_PLACE_FOR_SORCERY";

        private TargetConditionBase _condition;
        private TargetNumBase _targetNum;

        public SkillTarget(SkillTargetModel skillTargetModel)
        {
            SkillTargetModel = skillTargetModel;

            // Without a condition name, _condition stays null and condition filtering is skipped.
            if (!string.IsNullOrEmpty(SkillTargetModel.Condition))
            {
                _condition = SkillTargetFactory.BuildTargetCondition(
                    SkillTargetModel.Condition,
                    SkillTargetModel.Arg1,
                    SkillTargetModel.Arg2,
                    SkillTargetModel.Arg3,
                    SkillTargetModel.Arg4,
                    SkillTargetModel.Arg5,
                    SkillTargetModel.Arg6);
            }

            // Built for every model and given the model back, so the counting strategy reads the
            // same settings.
            _targetNum = SkillTargetFactory.BuildTargetNum(SkillTargetModel.Num);
            _targetNum.SkillTargetModel = SkillTargetModel;
        }

        public SkillTargetModel SkillTargetModel { get; private set; }

        /// <summary>
        /// スキルが発動可能かをチェックする
        /// </summary>
        public ActionableCheckResult IsUsable(BattleInfo battleInfo, BattleUser user)
        {
            // Usability is checked with FieldIndexNone because no cell has been chosen yet.
            BattleTargetInfo battleTargetInfo = GetBattleTargetInfo(battleInfo, user.Side.UserId, FieldIndexNone);
            return _targetNum.IsUsable(battleInfo, user, battleTargetInfo);
        }

        /// <summary>
        /// ユーザーが選択する対象か
        /// </summary>
        public bool IsChoice()
        {
            return SkillTargetModel.Select == SkillTargetSelectType.Choice;
        }

        /// <summary>
        /// トリガー先の対象か
        /// </summary>
        public bool IsTriggerTarget()
        {
            return SkillTargetModel.Select == SkillTargetSelectType.TriggerTarget;
        }

        /// <summary>
        /// ユーザーが選択する場合のバリデート
        /// </summary>
        /// <param name="checkTargetInfo">確定直前の複数選択対象</param>
        /// <param name="dropBattleTargetInfo">ドロップした対象先</param>
        public BattleValidationResult UserSelectTargetValidate(
            BattleInfo battleInfo,
            BattleTargetInfo checkTargetInfo,
            BattleTargetInfo dropBattleTargetInfo = null)
        {
            MANA_ASSERT.IsNotNull(checkTargetInfo, "battleTargetInfo is null");

            // The drop target supplies the reference cell only when it is a single unit. Otherwise
            // relative placements receive FieldIndexNone.
            uint targetFieldIndex = FieldIndexNone;
            if (dropBattleTargetInfo != null && dropBattleTargetInfo.IsSingleTargetUnit())
            {
                targetFieldIndex = dropBattleTargetInfo.GetSingleTargetFieldArea().GetSingleFieldIndex();
            }

            // Candidates are computed for the selecting user, whose id is taken from
            // checkTargetInfo.
            BattleTargetInfo battleTargetInfo = GetBattleTargetInfo(battleInfo, checkTargetInfo.ActionUserId, targetFieldIndex);
            return _targetNum.UserSelectTargetValidate(battleInfo, checkTargetInfo, battleTargetInfo);
        }

        public BattleTargetInfo UpdateBattleTargetInfo(
            CommandSource source,
            BattleInfo battleInfo,
            BattleTargetInfo userTargetInfo,
            uint targetFieldIndex = FieldIndexNone)
        {
            // The acting user is the one in the user's selection when there is one, otherwise the
            // command source's user.
            var playerUserId = userTargetInfo != null ? userTargetInfo.ActionUserId : source.userId;
            if (source.sourceType == CommandSource.SourceType.UserCard)
            {
                UserCard stockUserCard = source.userCard;
                // Looks up whatever card now sits in the stored card's field slot, as a creature
                // or a terrain according to the stored card's kind.
                UserCard realUserCard = stockUserCard.IsCreature() ?
                    battleInfo.GetUserByUserId(stockUserCard.ControllerUserId).GetCreatureUserCardByFieldIndex(stockUserCard.FieldIndex) :
                    battleInfo.GetUserByUserId(stockUserCard.ControllerUserId).GetTerrainUserCardByFieldIndex(stockUserCard.FieldIndex);
                // The same card object with more transforms than the command recorded means it
                // transformed after the command was issued. In that case an info with only the
                // user id and no targets is returned; for example, source.transformCount 0 against
                // TransformCount 1 gives no targets.
                if (ReferenceEquals(stockUserCard, realUserCard) && source.transformCount < realUserCard.TransformCount)
                {
                    // プレイヤースキルまたはトリガースキルの発動した瞬間
                    // 対象を選択できない
                    return new BattleTargetInfo(playerUserId);
                }
            }

            // The reference cell is chosen in this order: the user's selection, then the source
            // card's own slot, then the caller's argument.
            if (userTargetInfo != null)
            {
                targetFieldIndex = userTargetInfo.GetTargetFieldIndex();
            }
            else if (source.userCard != null)
            {
                targetFieldIndex = source.userCard.FieldIndex;
            }

            BattleTargetInfo battleTargetInfo = GetBattleTargetInfo(battleInfo, playerUserId, targetFieldIndex);
            return _targetNum.UpdateBattleTargetInfo(source, battleInfo, userTargetInfo, battleTargetInfo);
        }

        /// <summary>
        /// Pairs the player targets with the per-side cell areas for one acting user. Sides with no
        /// candidate cells are left out of the areas.
        /// </summary>
        public BattleTargetInfo GetBattleTargetInfo(
            BattleInfo battleInfo,
            uint ownerUserId,
            uint targetFieldIndex = FieldIndexNone)
        {
            return new BattleTargetInfo(
                ownerUserId,
                _GetGuardianTargetUserIds(battleInfo, ownerUserId),
                _GetTargetFieldArea(battleInfo, ownerUserId, targetFieldIndex).ToArray()
            );
        }

        private uint[] _GetGuardianTargetUserIds(BattleInfo battleInfo, uint ownerUserId)
        {
            var guardianTargetUserIds = new List<uint>();
            // Players are candidates only when the model allows player targets, and only while
            // alive. For example, Side Both with a dead opponent yields just the owner's id.
            if (SkillTargetModel.IsPlayer)
            {
                if (SkillTargetModel.Side == SkillTargetSideType.Owner || SkillTargetModel.Side == SkillTargetSideType.Both)
                {
                    if (!battleInfo.GetUserByUserId(ownerUserId).IsDead())
                    {
                        guardianTargetUserIds.Add(ownerUserId);
                    }
                }
                if (SkillTargetModel.Side == SkillTargetSideType.Enemy || SkillTargetModel.Side == SkillTargetSideType.Both)
                {
                    if (!battleInfo.GetOpponentBattleUserOf(ownerUserId).IsDead())
                    {
                        guardianTargetUserIds.Add(battleInfo.GetOpponentBattleUserOf(ownerUserId).Side.UserId);
                    }
                }
            }
            return guardianTargetUserIds.ToArray();
        }

        private List<TargetFieldArea> _GetTargetFieldArea(BattleInfo battleInfo, uint ownerUserId, uint targetFieldIndex = FieldIndexNone)
        {
            var side = SkillTargetModel.Side;

            var list = new List<TargetFieldArea>();

            // Both sides are resolved from the acting user, so Owner means the actor's side and
            // Enemy means its opponent.
            var currentSide = battleInfo.GetSideByUserId(ownerUserId);
            var opponentSide = battleInfo.GetOpponentBattleUserOf(ownerUserId).Side;
            if (side == SkillTargetSideType.Owner || side == SkillTargetSideType.Both)
            {
                // The actor's side is passed first for both sides, so placement logic can tell
                // when it is working on the opposing field.
                List<uint> fieldIndexList = _GetFieldIndex(currentSide, currentSide, battleInfo, targetFieldIndex);
                if (fieldIndexList.Count > 0)
                {
                    list.Add(new TargetFieldArea(fieldIndexList.ToArray(), currentSide.UserId));
                }
            }

            if (side == SkillTargetSideType.Enemy || side == SkillTargetSideType.Both)
            {
                List<uint> fieldIndexList = _GetFieldIndex(currentSide, opponentSide, battleInfo, targetFieldIndex);
                if (fieldIndexList.Count > 0)
                {
                    list.Add(new TargetFieldArea(fieldIndexList.ToArray(), opponentSide.UserId));
                }
            }

            return list;
        }

        private List<uint> _GetFieldIndex(Side currentSide, Side targetSide, BattleInfo battleInfo, uint targetFieldIndex)
        {
            // Starts from every index 0 through FIELD_CARD_NUM - 1. Each filter narrows the
            // previous result, so the condition sees only cells that passed both placement and
            // occupancy.
            List<uint> fieldIndexLists = Enumerable.Range(0, Config.FIELD_CARD_NUM).Select(fieldIndex => (uint)fieldIndex).ToList();

            fieldIndexLists = _GetFieldIndexByPlace(fieldIndexLists, currentSide, targetSide, targetFieldIndex);
            fieldIndexLists = _UpdateFieldIndexByObject(fieldIndexLists, battleInfo, targetSide);
            fieldIndexLists = _UpdateFieldIndexByCondition(fieldIndexLists, battleInfo, currentSide, targetSide, targetFieldIndex);

            return fieldIndexLists;
        }

        private List<uint> _GetFieldIndexByPlace(List<uint> fieldIndexLists, Side currentSide, Side targetSide, uint targetIndex)
        {
            var place = SkillTargetModel.Place;

            // Ahead ignores the starting list and yields at most one cell.
            if (place == SkillTargetPlaceType.Ahead)
            {
                // 確定時以外は判定に使わない
                MANA_ASSERT.Assert(targetIndex != FieldIndexNone, Config.ErrorCode.INVALID_PARAMETERS, string.Format("[{0}] Ahead need current TargetIndex", SkillTargetModel.Type));

                // No cell is returned ahead of a forward cell on the actor's own field, or ahead
                // of a rear cell on the opposing field.
                if ((currentSide == targetSide && FieldIndexHelper.IsForward(targetIndex)) ||
                    (currentSide != targetSide && FieldIndexHelper.IsRear(targetIndex)))
                {
                    return new List<uint> { };
                }
                else
                {
                    return new List<uint> { FieldIndexHelper.GetForwardFieldIndex(targetIndex, true) };
                }
            }
            else if (place == SkillTargetPlaceType.Front)
            {
                // Front keeps only forward cells and needs no reference cell.
                return fieldIndexLists.Where(fieldIndex => FieldIndexHelper.IsForward(fieldIndex)).ToList();
            }
            else if (place == SkillTargetPlaceType.Itself)
            {
                // 確定時以外は判定に使わない
                MANA_ASSERT.Assert(targetIndex != FieldIndexNone, Config.ErrorCode.INVALID_PARAMETERS, string.Format("[{0}] Itself need current TargetIndex", SkillTargetModel.Type));

                return new List<uint> { targetIndex };
            }
            else if (place == SkillTargetPlaceType.ItselfRow)
            {
                // 確定時以外は判定に使わない
                MANA_ASSERT.Assert(targetIndex != FieldIndexNone, Config.ErrorCode.INVALID_PARAMETERS, string.Format("[{0}] ItselfRow need current TargetIndex", SkillTargetModel.Type));

                // Row indices are compared directly, whichever side is targeted.
                uint targetRow = FieldIndexHelper.GetRowIndex(targetIndex);
                return fieldIndexLists.Where(fieldIndex => targetRow == FieldIndexHelper.GetRowIndex(fieldIndex)).ToList();
            }
            else if (place == SkillTargetPlaceType.ItselfColumn)
            {
                // 確定時以外は判定に使わない
                MANA_ASSERT.Assert(targetIndex != FieldIndexNone, Config.ErrorCode.INVALID_PARAMETERS, string.Format("[{0}] ItselfColumn need current TargetIndex", SkillTargetModel.Type));

                // On the opposing field the reference column is mirrored through
                // GetAxisymmetricColumnIndex before matching. On the actor's own field it is used
                // as is.
                uint targetColumn = (currentSide == targetSide) ? FieldIndexHelper.GetColumnIndex(targetIndex) : FieldIndexHelper.GetColumnIndex(FieldIndexHelper.GetAxisymmetricColumnIndex(targetIndex));
                return fieldIndexLists.Where(fieldIndex => targetColumn == FieldIndexHelper.GetColumnIndex(fieldIndex)).ToList();
            }
            else if (place == SkillTargetPlaceType.ItselfColumnFront)
            {
                // 確定時以外は判定に使わない
                MANA_ASSERT.Assert(targetIndex != FieldIndexNone, Config.ErrorCode.INVALID_PARAMETERS, string.Format("[{0}] ItselfColumn need current TargetIndex", SkillTargetModel.Type));

                uint targetColumn = (currentSide == targetSide) ? FieldIndexHelper.GetColumnIndex(targetIndex) : FieldIndexHelper.GetColumnIndex(FieldIndexHelper.GetAxisymmetricColumnIndex(targetIndex));
                // Same column rule as ItselfColumn, further limited to forward cells.
                return fieldIndexLists.Where(fieldIndex => targetColumn == FieldIndexHelper.GetColumnIndex(fieldIndex) && FieldIndexHelper.IsForward(fieldIndex)).ToList();
            }
            else if (place == SkillTargetPlaceType.ItselfColumnRear)
            {
                // 確定時以外は判定に使わない
                MANA_ASSERT.Assert(targetIndex != FieldIndexNone, Config.ErrorCode.INVALID_PARAMETERS, string.Format("[{0}] ItselfColumn need current TargetIndex", SkillTargetModel.Type));

                uint targetColumn = (currentSide == targetSide) ? FieldIndexHelper.GetColumnIndex(targetIndex) : FieldIndexHelper.GetColumnIndex(FieldIndexHelper.GetAxisymmetricColumnIndex(targetIndex));
                // Same column rule as ItselfColumn, further limited to rear cells.
                return fieldIndexLists.Where(fieldIndex => targetColumn == FieldIndexHelper.GetColumnIndex(fieldIndex) && FieldIndexHelper.IsRear(fieldIndex)).ToList();
            }

            // Any other placement leaves the list unchanged.
            return fieldIndexLists;
        }

        private List<uint> _UpdateFieldIndexByObject(List<uint> fieldIndexLists, BattleInfo battleInfo, Side side)
        {
            // Cell targets keep every candidate, whether the cell is occupied or not.
            if (SkillTargetModel.IsCell)
            {
                return fieldIndexLists;
            }

            // Otherwise a new list keeps only occupied cells, in input order. If neither units nor
            // terrains are targetable, the result is empty.
            var removedFieldIndexList = new List<uint>();
            BattleUser user = battleInfo.GetUserByUserId(side.UserId);
            foreach (uint fieldIndex in fieldIndexLists)
            {
                // A cell can qualify through either check. The Contains guard in each helper keeps
                // it from being added twice.
                _AddFieldIndexByUnit(removedFieldIndexList, user, fieldIndex);
                _AddFieldIndexByTerrain(removedFieldIndexList, user, fieldIndex);
            }

            return removedFieldIndexList;
        }

        private List<uint> _UpdateFieldIndexByCondition(List<uint> fieldIndexLists, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            if (_condition == null)
            {
                return fieldIndexLists;
            }

            // The condition receives the acting side, the targeted side and the reference cell,
            // and returns its own list.
            return _condition.UpdateFieldIndex(fieldIndexLists, battleInfo, actionSide, targetSide, targetFieldIndex);
        }

        private void _AddFieldIndexByUnit(List<uint> updateIndexList, BattleUser user, uint fieldIndex)
        {
            if (!SkillTargetModel.IsUnit)
            {
                return;
            }

            if (updateIndexList.Contains(fieldIndex))
            {
                return;
            }

            UserCard userCard = user.GetCreatureUserCardByFieldIndex(fieldIndex);
            if (userCard == null)
            {
                return;
            }

            // Dead creatures do not count as occupying a cell.
            if (userCard.IsDead())
            {
                return;
            }

            updateIndexList.Add(fieldIndex);
        }

        private void _AddFieldIndexByTerrain(List<uint> updateIndexList, BattleUser user, uint fieldIndex)
        {
            if (!SkillTargetModel.IsTerrain)
            {
                return;
            }

            if (updateIndexList.Contains(fieldIndex))
            {
                return;
            }

            // Any terrain card counts, with no death check as is made for units.
            UserCard userCard = user.GetTerrainUserCardByFieldIndex(fieldIndex);
            if (userCard == null)
            {
                return;
            }

            updateIndexList.Add(fieldIndex);
        }
    }
}
