/*
 * Records one battle action as a log entry: a source for what caused it and a list of targets it
 * affected. Create picks the source subclass from the command source. Targets are then added or
 * removed freely, and MergeLog must run exactly once before Source, TargetList or ToString are
 * read. MergeLog first folds targets that describe the same thing into one. It then folds any
 * target that is the same unit as the source into the source itself, which TargetList leaves out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog.Source;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.BattleLog.Target;

namespace Mana.Model.Battle.BattleLog
{
	public class BattleLogData
	{
        /// <summary>
        /// MergeLog changes this object's value and result when a target is the same unit as the
        /// source.
        /// </summary>
        private BattleLogSourceBase _source;
        private List<BattleLogTargetBase> _targetLogList;
        private bool _hasMerged;

        /// <summary>
        /// Throws until MergeLog has run, because before that the source does not yet include any
        /// effect on itself.
        /// </summary>
        public BattleLogSourceBase Source
        {
            get
            {
                if (!_hasMerged)
                {
                    throw new System.Exception("MergeLogが呼ばれてないのにSourceへアクセスがありました");
                }

                return _source;
            }
        }

        public List<BattleLogTargetBase> TargetList
        {
            get
            {
                if (!_hasMerged)
                {
                    throw new System.Exception("MergeLogが呼ばれてないのにTargetLogListへアクセスがありました");
                }

                // Targets that are the source unit itself are hidden here because MergeLog has
                // already folded them into Source. They still remain in the underlying list.
                return _targetLogList.Where(target => !_IsSameObjectLog(_source, target)).ToList();
            }
        }

        public BattleLogData(BattleLogSourceBase source)
        {
            _source = source;
            _targetLogList = new List<BattleLogTargetBase>();
        }

        public static BattleLogData Create(CommandSource commandSource, BattleInfo battleInfo)
        {
            BattleLogSourceBase source;
            // Owner is Self when the command's user id belongs to the self user, otherwise
            // Opponent.
            var ownerType = battleInfo.IsSelfUser(commandSource.userId) ? OwnerType.Self : OwnerType.Opponent;
            switch (commandSource.sourceType)
            {
                // A card acting from play logs as Trigger. Creatures become unit sources and any
                // other card becomes a terrain source.
                case CommandSource.SourceType.UserCard:
                    {
                        if(commandSource.userCard.IsCreature())
                        {
                            source = new UnitSource(LogType.Trigger, ownerType, commandSource.userCard);
                        }
                        else 
                        {
                            source = new TerrainSource(LogType.Trigger, ownerType, commandSource.userCard);
                        }
                        break;
                    }
                // A guardian power is identified by the guardian id of the user who issued the
                // command.
                case CommandSource.SourceType.GuardianPower:
                    {
                        var guardianId = battleInfo.GetUserByUserId(commandSource.userId).GuardianId;
                        source = new GuardianPowerSource(LogType.Use, ownerType, guardianId);
                        break;
                    }
                // A card played by the player logs as Use. A non-creature card is logged as a
                // spell, keyed by its card id.
                case CommandSource.SourceType.Player:
                    {
                        var cardInfo = commandSource.cardInfo;
                        
                        if (commandSource.cardInfo.IsCreature())
                        {
                            source = new UnitSource(LogType.Use, ownerType, cardInfo);
                        }
                        else
                        {
                            source = new SpellSource(LogType.Use, ownerType, cardInfo.ID);
                        }
                        break;
                    }
                case CommandSource.SourceType.BattleUserAbility:
                    {
                        source = new BattleUserAbilitySource(LogType.BattleUserAbility, ownerType);
                        break;
                    }
                // Any other source type throws, so each new source type needs its own case here.
                default:
                    {
                        throw new NotImplementedException("バトルログに対応していない実行元タイプです:" + commandSource.sourceType);
                    }
            }

            return new BattleLogData(source);
        }

        public void AddBattleLogTarget(BattleLogTargetBase target)
        {
            _targetLogList.Add(target);
        }

        public void RemoveAllBattleLogTarget(System.Predicate<BattleLogTargetBase> match)
        {
            _targetLogList.RemoveAll(match);
        }

        /// <summary>
        /// A second call throws. Repeating the merge would fold the same-unit targets into the
        /// source a second time.
        /// </summary>
        public void MergeLog()
        {
            if (_hasMerged)
            {
                throw new Exception("すでに一度MergeLogが呼ばれています");
            }

            // Targets are combined among themselves first, so each same-unit target reaches the
            // source once with its combined value.
            _MergeTargetLogList();
            _MergeTargetLogListToSourceLog();

            _hasMerged = true;
        }

        private void _MergeTargetLogListToSourceLog()
        {
            _targetLogList.Where(target => _IsSameObjectLog(_source, target)).ToList().ForEach(target => _source.Merge(target));
        }

        /// <summary>
        /// Walks targets in order and keeps the first target of each group matched by
        /// IsSameLogTarget, merging later matches into it. The kept object is therefore changed in
        /// place, and targets stay in order of first appearance.
        /// </summary>
        private void _MergeTargetLogList()
        {
            var tempTargetLogList = new List<BattleLogTargetBase>();
            _targetLogList.ForEach(originalTarget =>
            {
                var sameTarget = tempTargetLogList.FirstOrDefault(target => target.IsSameLogTarget(originalTarget));
                if (sameTarget != null)
                {
                    sameTarget.Merge(originalTarget);
                }
                else
                {
                    tempTargetLogList.Add(originalTarget);
                }
            });
            _targetLogList = tempTargetLogList;
        }

        /// <summary>
        /// Only a unit source and a unit target can match, and only when both the sequential card
        /// id and the card id are equal. Every other pairing is false.
        /// </summary>
        private bool _IsSameObjectLog(BattleLogSourceBase source, BattleLogTargetBase target)
        {
            if(source is UnitSource && target is UnitTarget)
            {
                var unitSource = (UnitSource) source;
                var unitTarget = (UnitTarget) target;
                return unitSource.SequentialCardId == unitTarget.SequentialCardId && unitSource.CardId == unitTarget.CardId;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads through Source and TargetList, so it throws if MergeLog has not run.
        /// </summary>
        public override string ToString()
        {
            List<string> strList = new List<string>();
            strList.Add(string.Format("[BattleLogData]"));
            strList.Add(this.Source.ToString());
            this.TargetList.ForEach(target => strList.Add(target.ToString()));
            return string.Join("\n", strList.ToArray());
        }
    }
}
