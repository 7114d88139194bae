/*
 * Pays for a played card from the caller's resources. The cost comes off the caller's mana, the
 * card is discarded from the caller's hand, and the result carries the card and its sequential id,
 * with no follow-up commands queued.
 */
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Pays for a card that its user plays: the card's cost in mana, and the card leaves the hand.
    /// </summary>
    public class ConsumeCardResourceCommand : LogicCommandBase
    {
        private readonly uint _sequentialCardId;

        public ConsumeCardResourceCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            var buildInfo = (ConsumeCardResourceCommandBuildInfo)commandBuildInfo;
            // _cardInfo is not declared in this class; it is set here from the build info so that
            // _Execute can use it.
            _cardInfo = buildInfo.CardInfo;
            _sequentialCardId = buildInfo.SequentialCardId;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // The cost is unsigned, so it is cast to int and negated to lower the mana through
            // IncreaseMana; a cost of 3 passes -3.
            _callerUser.IncreaseMana(-(int)_cardInfo.Cost);
            _callerUser.Discard(_cardInfo);
            var resultQueue = new Queue<LogicResultDataBase>();
            resultQueue.Enqueue(new ConsumeCardResourceResultInfo(_commandName, _commandSource, _battleInfo, _battleTargetInfo, _cardInfo, _sequentialCardId));
            return new LogicCommandResultInfo(resultQueue);
        }
    }

    public class ConsumeCardResourceResultInfo : LogicResultData
    {
        public ConsumeCardResourceResultInfo(string commandName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, CardInfo cardInfo, uint sequentialCardId)
            : base(commandName, commandSource, battleInfo, battleTargetInfo)
        {
            CardInfo = cardInfo;
            SequentialCardId = sequentialCardId;
        }

        public CardInfo CardInfo { get; private set; }

        public uint SequentialCardId { get; private set; }
    }
}
