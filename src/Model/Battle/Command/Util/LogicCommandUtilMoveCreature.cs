/*
 * Moves each creature among a sub-skill's targets to an empty slot in a destination area, picking
 * slots at random. MoveCreature first lists every empty slot that the destination target type
 * covers. It then walks the target creatures, gives each a free slot (freeing its old slot when
 * that slot lies in the destination area), and queues one move command per creature. The queue
 * goes back in the result, and an optional callback sees it first when at least one creature
 * changes slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;
using Mana.Model.Card;
using UnityEngine;

namespace Mana.Model.Battle.Command.Util
{
    // 全てのMoveCreatureCommandClassで共通したロジックを提供するユーティリティメソッド群
    public class LogicCommandUtilMoveCreature : LogicCommandUtilBase
    {
        /// <summary>
        /// Both are passed on unchanged: the sub-skill to the result, and the log to each move
        /// command and the result.
        /// </summary>
        private SubSkill _subSkill;
        private BattleLogData _battleLogData;

        public LogicCommandUtilMoveCreature(
            BattleInfo battleInfo,
            CommandSource commandSource,
            SubSkill subSkill,
            BattleLogData battleLogData)
            : base(battleInfo, commandSource)
        {
            _subSkill = subSkill;
            _battleLogData = battleLogData;
        }

        public LogicCommandResultInfo MoveCreature(
            BattleTargetInfo subSkillTargetInfo, 
            int destTargetType,
            Action<Queue<ILogicCommand>> onMoved = null)
        {
            // 移動先となる領域を確定
            SkillTarget destTarget = SkillTargetFactory.Build(destTargetType);
            // The destination is resolved for the command's own user, not for the target's
            // controller.
            BattleTargetInfo destTargetInfo = destTarget.GetBattleTargetInfo(_battleInfo, _commandSource.userId);

            // destTargetで指定された領域を全て巡回する。
            // その際、何もいない場所だった場合は候補に残す
            List<DestinationFieldIndexData> destFieldIndexDataList = new List<DestinationFieldIndexData>();
            var battleTargetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
            battleTargetInfoIterator.ForEachFieldIndex(destTargetInfo,
                (userId, targetFieldIndex) => {
                    var battleUser = _battleInfo.GetUserByUserId(userId);
                    var userCard = battleUser.GetCreatureUserCardByFieldIndex(targetFieldIndex);
                    // Only slots with no creature become candidates, so an occupied slot is never
                    // chosen.
                    if (userCard == null)
                    {
                        destFieldIndexDataList.Add(new DestinationFieldIndexData(userId, targetFieldIndex));
                    }
                });

            bool hasMoved = false;
            var resultsQueue = new Queue<ILogicCommand>();

            var battleTargetInfoHelper = new BattleTargetInfoHelper(_battleInfo, subSkillTargetInfo);
            // Terrain is left out here, and the loop below also skips any other non-creature life
            // model.
            List<ILifeModel> lifeModelList = battleTargetInfoHelper.GetMultiLifeModelWithoutTerrain();
            for (int i = 0; i < lifeModelList.Count; i++)
            {
                ILifeModel lifeModel = lifeModelList[i];

                // クリーチャー以外は対象外
                if (!(lifeModel is UserCard))
                {
                    continue;
                }
                UserCard targetUserCard = (UserCard)lifeModel;

                uint userId = targetUserCard.ControllerUserId;
                // The creature's current slot is the default destination, so when no free slot is
                // left it is queued to move onto its own place and does not count as moved.
                uint fieldIndex = targetUserCard.FieldIndex;

                // destFieldIndexDataListから、移動先を選ぶ
                if (destFieldIndexDataList.Count > 0)
                {
                    // 候補が複数ある場合はランダムで移動先を選ぶ
                    int destFieldDataListIndex = _battleInfo.InternalRandom.Next(0, destFieldIndexDataList.Count);
                    DestinationFieldIndexData destFieldData = destFieldIndexDataList[destFieldDataListIndex];
                    userId = destFieldData.UserId;
                    fieldIndex = destFieldData.FieldIndex;
                    // Removing the chosen slot keeps two creatures from taking it.
                    destFieldIndexDataList.RemoveAt(destFieldDataListIndex);

                    // 移動元が移動先の領域に含まれる場合は、再度 destFieldIndexDataList に残しておく
                    if (destTargetInfo.HasTargetFieldArea(targetUserCard.ControllerUserId))
                    {
                        // The vacated slot joins the candidates when the destination area covers
                        // the creature's controller. Example: with candidates (A,2) and (A,4) and
                        // a creature at (A,1), picking index 1 gives slot 4; the list becomes
                        // (A,2), then (A,2),(A,1) for the next creature.
                        destFieldIndexDataList.Add(new DestinationFieldIndexData(targetUserCard.ControllerUserId, targetUserCard.FieldIndex));
                    }
                }

                MoveCreatureCommandBuildInfo commandBuildInfo = new MoveCreatureCommandBuildInfo(
                    _commandSource,
                    _battleInfo,
                    new BattleTargetInfo(subSkillTargetInfo.ActionUserId, targetUserCard),
                    _battleLogData,
                    new BattleTargetInfo(
                        subSkillTargetInfo.ActionUserId, 
                        new TargetFieldArea(fieldIndex, userId))
                );
                // A move command is queued for every creature, moved or not, with the card as its
                // target and the chosen slot as its destination.
                resultsQueue.Enqueue(LogicCommandFactory.Build(commandBuildInfo));

                // 移動判定
                if (userId != targetUserCard.ControllerUserId || fieldIndex != targetUserCard.FieldIndex)
                {
                    hasMoved = true;
                }
            }

            // The callback receives the queue before it is returned and is skipped when no
            // creature changes slot.
            if (hasMoved && onMoved != null)
            {
                onMoved(resultsQueue);
            }

            SubSkillLogicResultData result = new SubSkillLogicResultData(
                _commandSource,
                _battleInfo,
                _subSkill,
                new TargetValueSet(subSkillTargetInfo, _subSkill.skillType),
                null,
                0,
                _battleLogData);
            return new LogicCommandResultInfo(result, resultsQueue, false);
        }

        // 移動先の情報を保持するデータクラス
        class DestinationFieldIndexData
        {
            public DestinationFieldIndexData(uint userId, uint fieldIndex)
            {
                UserId = userId;
                FieldIndex = fieldIndex;
            }

            public uint UserId
            {
                get;
                set;
            }

            public uint FieldIndex
            {
                get;
                set;
            }
        }
    }
}
