/*
 * Picks one target at random from everything a skill could hit. Validation checks a single chosen
 * field area or a single chosen player. The skill's target model must allow that kind of target.
 * The side must also match: Owner needs the actor's own side and Enemy needs the other side.
 * Resolution pools targetable players and field indexes into one lottery and draws once from the
 * battle's InternalRandom, so each call advances that shared random state.
 */
using UnityEngine;
using Mana.Model.Battle;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.MasterData;
using Mana.Model.Battle.Validator;
using Mana.Model.Battle.ActionableConditionChecker;

namespace Mana.Model.Battle.Skill.TargetNum
{
    public class RandomOne : TargetNumBase
    {
        public RandomOne()
        {
        }


        /// <summary>
        /// Places no condition on use.
        /// </summary>
        protected override ActionableCheckResult _IsUsable(BattleInfo battleInfo, BattleUser user, BattleTargetInfo targetableInfo)
        {
            return new ActionableCheckResult(true);
        }

        protected override BattleValidationResult _Validate(BattleInfo battleInfo, BattleTargetInfo checkTargetInfo, BattleTargetInfo targetableInfo)
        {
            // Field-area checks run only when exactly one area is chosen; a pick with zero or
            // several areas skips them.
            if (checkTargetInfo.TargetFieldAreas.Length == 1)
            {
                if (!SkillTargetModel.IsUnit && !SkillTargetModel.IsTerrain && !SkillTargetModel.IsCell)
                {
                    return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
                }
                if (SkillTargetModel.Side == SkillTargetSideType.Owner && checkTargetInfo.ActionUserId != checkTargetInfo.GetSingleTargetFieldArea().TargetSideUserId)
                {
                    return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
                }

                if (SkillTargetModel.Side == SkillTargetSideType.Enemy && checkTargetInfo.ActionUserId == checkTargetInfo.GetSingleTargetFieldArea().TargetSideUserId)
                {
                    return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
                }
            }

            // Player checks likewise apply only to a single chosen user id, so a pick naming no
            // area and no user passes both blocks and is valid.
            if (checkTargetInfo.TargetUserIds.Length == 1)
            {
                if (!SkillTargetModel.IsPlayer)
                {
                    return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
                }

                if (SkillTargetModel.Side == SkillTargetSideType.Owner && checkTargetInfo.ActionUserId != checkTargetInfo.GetSingleTargetUserId())
                {
                    return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
                }

                if (SkillTargetModel.Side == SkillTargetSideType.Enemy && checkTargetInfo.ActionUserId == checkTargetInfo.GetSingleTargetUserId())
                {
                    return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
                }
            }
            return new BattleValidationResult(true);
        }

        protected override BattleTargetInfo _UpdateBattleTargetInfo(CommandSource source, BattleInfo battleInfo, BattleTargetInfo userTargetInfo, BattleTargetInfo targetableInfo)
        {
            // allLot is the lottery size: one ticket per targetable player plus one per field
            // index in each targetable area. Example: 2 players and areas holding 3 and 1 indexes
            // give allLot 6.
            int allLot = 0;
            int lot = 0;
            var targetIableInfo = targetableInfo;
            allLot = targetIableInfo.TargetUserIds.Length;
            targetIableInfo.TargetFieldAreas.ToList().ForEach(targetFieldArea =>
            {
                allLot += targetFieldArea.FieldIndexes.Length;
            });

            // Players hold the tickets below TargetUserIds.Length and field indexes hold the rest,
            // in area order.
            lot = battleInfo.InternalRandom.Next(0, allLot);

            if (lot < targetIableInfo.TargetUserIds.Length)
            {
                return new BattleTargetInfo(targetIableInfo.ActionUserId, targetIableInfo.TargetUserIds[lot]);
            }

            // Rebase the ticket into the field-index range. Example: 2 players and a draw of 3
            // leave lot 1, which selects the second field index the iterator reports.
            lot -= targetIableInfo.TargetUserIds.Length;

            BattleTargetInfo randomTargetInfo = null;

            var battleTargetInfoIterator = new BattleTargetInfoIterator(battleInfo);
            battleTargetInfoIterator.ForEachFieldIndex(targetIableInfo, (userId, fieldIndex) =>
            {
                // The pre-decrement makes the (lot+1)-th visited index the first to push lot below
                // zero. The null check keeps that first hit while the iteration runs on to the
                // end.
                if (--lot < 0 && randomTargetInfo == null)
                {
                    randomTargetInfo = new BattleTargetInfo(targetIableInfo.ActionUserId, new TargetFieldArea(new uint[] { fieldIndex }, userId));
                }
            });
            // If the iterator visits fewer indexes than were counted, the result names only the
            // actor and no target.
            if (randomTargetInfo == null)
            {
                randomTargetInfo = new BattleTargetInfo(targetIableInfo.ActionUserId);
            }
            return randomTargetInfo;
        }
    }
}
