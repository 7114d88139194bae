/*
 * Adds a card given in the build info to one target user's hand when that user can take another
 * card, and reports the attempt either way. The command reads the card at construction. On
 * execution it builds a result holding the card ID, the user's sequential card ID and whether the
 * add happened.
 */
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;
using UnityEngine;

namespace Mana.Model.Battle.Command
{
    public class AddExternalCardCommand : LogicCommandBase
    {
        private const int _CARD_ID_INDEX = 0;
        private CardInfo _cardInfo;

        public AddExternalCardCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            // The cast throws if the command was built from any other build info type.
            AddExternalCardCommandBuildInfo buildInfo = (AddExternalCardCommandBuildInfo)commandBuildInfo;
            _cardInfo = buildInfo.CardInfo;
        }

        override protected LogicCommandResultInfo _Execute()
        {
            bool isCardAdded;
            BattleUser user = _battleInfo.GetUserByUserId(_battleTargetInfo.GetSingleTargetUserId());
            if (user.CanAddCardToHand())
            {
                user.AddCardToHand(_cardInfo);
                isCardAdded = true;
            }
            else
            {
                isCardAdded = false;
            }

            // The result is made even when the hand was full, so the card ID is still reported,
            // with IsCardAdded false; the sequential ID is read after the add step.
            AddExternalCardCommandResultData resultData = new AddExternalCardCommandResultData(
                _commandName,
                _commandSource,
                _battleInfo,
                _battleTargetInfo,
                _cardInfo.ID,
                _battleInfo.GetSequentialCardID(user.UserId),
                isCardAdded);

            return new LogicCommandResultInfo(resultData, false);
        }
    }

    public class AddExternalCardCommandResultData : LogicResultData
    {
        public AddExternalCardCommandResultData(string skillName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint cardId, uint seqId, bool isCardAdded)
            : base(skillName, commandSource, battleInfo, battleTargetInfo)
        {
            CardId = cardId;
            SeqId = seqId;
            IsCardAdded = isCardAdded;
        }

        public uint CardId { get; private set; }
        public uint SeqId { get; private set; }
        public bool IsCardAdded { get; private set; }
    }
}
