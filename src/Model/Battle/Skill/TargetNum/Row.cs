/*
 * Targets a whole row of field cells on one side. Validation demands one field area holding
 * exactly one index and checks that area's side against the attacking player for Owner and Enemy
 * skills. For Front-place skills it also requires a forward index. Resolution starts from the
 * chosen cell, or from the acting card's own cell and side when the user chose nothing. It finds
 * that cell's row through FieldIndexHelper and keeps every targetable index on that side that lies
 * in the row.
 */
using UnityEngine;
using Mana.Model.Battle;
using System.Collections.Generic;
using Mana.Model.Card;
using System.Linq;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Helper;
using Mana.Model.Battle.Skill;
using Mana.Model.MasterData;
using Mana.Model.Battle.Validator;
using System;
using Mana.Model.Battle.ActionableConditionChecker;

namespace Mana.Model.Battle.Skill.TargetNum
{
    public class Row : TargetNumBase
    {
        protected const string DEFAULT_VALIDATION_TEXT_KEY = "BATTLE_SCENE_INVALID_PLACE_FOR_SORCERY";

        public Row()
        {
        }

        protected override ActionableCheckResult _IsUsable(BattleInfo battleInfo, BattleUser user, BattleTargetInfo targetableInfo)
        {
            return new ActionableCheckResult(true);
        }

        protected override BattleValidationResult _Validate(BattleInfo battleInfo, BattleTargetInfo checkTargetInfo, BattleTargetInfo targetableInfo)
        {
            if (checkTargetInfo.TargetFieldAreas.Length != 1)
            {
                return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
            }
            if (checkTargetInfo.GetSingleTargetFieldArea().FieldIndexes.Length != 1)
            {
                return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
            }
            // Side is judged against the player whose turn it is, not against the action user id
            // held in the target info.
            if (SkillTargetModel.Side == SkillTargetSideType.Owner && checkTargetInfo.GetSingleTargetFieldArea().TargetSideUserId != battleInfo.AttackingSide.UserId)
            {
                return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
            }
            if (SkillTargetModel.Side == SkillTargetSideType.Enemy && checkTargetInfo.GetSingleTargetFieldArea().TargetSideUserId == battleInfo.AttackingSide.UserId)
            {
                return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
            }
            // Front-place skills reject any chosen cell that FieldIndexHelper does not report as
            // forward.
            if ((SkillTargetModel.Place == SkillTargetPlaceType.Front) && (!FieldIndexHelper.IsForward(checkTargetInfo.GetTargetFieldIndex())))
            {
                return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
            }
            return new BattleValidationResult(true);
        }

        protected override BattleTargetInfo _UpdateBattleTargetInfo(CommandSource source, BattleInfo battleInfo, BattleTargetInfo userTargetInfo, BattleTargetInfo targetableInfo)
        {
            BattleTargetInfo targetInfo;
            // With no user choice, the actor, anchor cell and target side all come from the
            // command source, so the row is the acting card's own row on its own side.
            var actionUserId = userTargetInfo != null ? userTargetInfo.ActionUserId : source.userId;
            var fieldIndex = userTargetInfo != null ? userTargetInfo.GetTargetFieldIndex() : source.userCard.FieldIndex;
            var targetUserId = userTargetInfo != null ? userTargetInfo.GetSingleTargetFieldArea().TargetSideUserId : source.userId;
            var rowIndex = FieldIndexHelper.GetRowIndex(fieldIndex);
            var rowFieldIndexList = FieldIndexHelper.GetRowFieldIndexListByRowIndex(rowIndex);
            var targetFieldIndexList = new List<uint>();
            var battleTargetInfoIterator = new BattleTargetInfoIterator(battleInfo);
            // Only cells that are both targetable and in the row survive. A row with no targetable
            // cells yields an area with an empty index array rather than null.
            battleTargetInfoIterator.ForEachFieldIndex(targetableInfo, (userId, targetableFieldIndex) =>
            {
                if (userId == targetUserId && rowFieldIndexList.Contains(targetableFieldIndex))
                {
                    targetFieldIndexList.Add(targetableFieldIndex);
                }
            });
            targetInfo = new BattleTargetInfo(actionUserId, new TargetFieldArea(targetFieldIndexList.ToArray(), targetUserId));

            return targetInfo;
        }
    }
}
