/*
 * Changes one user's current mana by the delta from the build info, capping any gain at the max
 * mana. The mana-change triggers of both sides are queued only when the value really moved. The
 * result reports the max, before and after values and the change actually made, which may be
 * smaller than the delta that was asked for.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Adds to (or, with a negative delta, takes from) the target user's current mana, which
    /// stays between 0 and the max mana. Abilities that watch mana changes trigger.
    /// </summary>
    public class ChangeManaCommand : LogicCommandBase
    {
        private readonly int _deltaMana;

        public ChangeManaCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            _deltaMana = ((ChangeManaCommandBuildInfo)commandBuildInfo).DeltaMana;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var user = _battleInfo.GetUserByUserId(_battleTargetInfo.GetSingleTargetUserId());
            int beforeMana = user.CurrentMana;
            // A gain is capped at the room left below max mana, while a loss passes through
            // unchanged. Example: with max 10 and current 8, a delta of 5 gives min(5, 2) = 2 and
            // a delta of -3 gives min(-3, 2) = -3. When current is at or above max, any gain
            // becomes 0.
            int delta = System.Math.Min(_deltaMana, System.Math.Max(0, user.MaxMana - beforeMana));
            user.IncreaseMana(delta);
            int afterMana = user.CurrentMana;

            var childQueue = new Queue<ILogicCommand>();
            // No triggers fire when the mana did not change, for instance on a gain with full
            // mana.
            if (beforeMana != afterMana)
            {
                _battleInfo.GetAttackingSideUser().TriggerUserCardOnChangeMana(_battleInfo, user, beforeMana, afterMana).ToList().ForEach(childQueue.Enqueue);
                _battleInfo.GetDefenderSideUser().TriggerUserCardOnChangeMana(_battleInfo, user, beforeMana, afterMana).ToList().ForEach(childQueue.Enqueue);
            }
            var resultQueue = new Queue<LogicResultDataBase>();
            // The reported delta is after minus before, which is the change actually made and not
            // _deltaMana.
            resultQueue.Enqueue(new ChangeManaResultInfo(_commandName, _commandSource, _battleInfo, _battleTargetInfo, _groupId,
                user.MaxMana, beforeMana, afterMana, afterMana - beforeMana));
            return new LogicCommandResultInfo(resultQueue, childQueue);
        }
    }

    public class ChangeManaResultInfo : LogicResultData
    {
        public ChangeManaResultInfo(string commandName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint groupId,
            int maxMana, int beforeMana, int afterMana, int deltaMana)
            : base(commandName, commandSource, battleInfo, battleTargetInfo, groupId)
        {
            MaxMana = maxMana;
            BeforeMana = beforeMana;
            AfterMana = afterMana;
            DeltaMana = deltaMana;
        }

        public int MaxMana { get; private set; }
        public int BeforeMana { get; private set; }
        public int AfterMana { get; private set; }
        public int DeltaMana { get; private set; }
    }
}
